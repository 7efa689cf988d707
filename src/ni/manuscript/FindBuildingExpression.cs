/*
 * Script function that finds the first building matching every configured filter and stores its
 * GameObject in the result variable. Filter fields hold names of script variables whose values are
 * read at search time, and an empty field turns that filter off. Buildings under construction are
 * still rejected unless the buildingUnderConstruction filter is set. While nothing matches,
 * execute returns false and adds up elapsed time; at the timeout it jumps to the goto label if one
 * is given, or returns true without writing a result.
 */
using System.Collections.Generic;
using System.Globalization;
using game;
using ni.game.based;
using ni.manuscript;
using ni.manuscript.expressions;
using ni.serialization;
using ni.utils.math;
using UnityEngine;
using app;
using ni;

namespace ni.manuscript
{
    public class FindBuildingExpression : BinaryFunctionExpression
    {
        /// <summary>
        /// myGoto and every filter field hold script variable names, not values; the values are
        /// fetched through script.getVar on each search.
        /// </summary>
        private string myGoto;
        /// <summary>
        /// The raw timeout text, in milliseconds, or "-1" for no limit.
        /// </summary>
        private string myTimeout;

        /// <summary>
        /// myTimeoutFloat is the timeout in seconds; myCurrentTimeout is the time spent searching
        /// so far and is reset by clear.
        /// </summary>
        private float myTimeoutFloat;
        private float myCurrentTimeout;

        private string buildingName;
        private string levelNum;
        private string buildingColored;
        private string coloringAvailable;
        private string buildingBroken;
        private string statue;
        private string owned;
        private string occupied;
        private string cataclism;
        private string buildingGroup;
        private string buildingUnderConstruction;

        public FindBuildingExpression()
            : base("findBuilding")
        {
        }

        public override IManuscriptExpression create()
        {
            return new FindBuildingExpression();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            // Only non-empty fields are written, so an unset filter is absent from the output and
            // reads back as empty through the defaults in unSerialize.
            if (!string.IsNullOrEmpty(myGoto))
            {
                serializer.add("goto", myGoto);
            }

            if (!string.IsNullOrEmpty(myTimeout))
            {
                serializer.add("timeout", myTimeout);
            }

            if (!string.IsNullOrEmpty(buildingName))
            {
                serializer.add("buildingName", buildingName);
            }

            if (!string.IsNullOrEmpty(levelNum))
            {
                serializer.add("levelNum", levelNum);
            }

            if (!string.IsNullOrEmpty(buildingColored))
            {
                serializer.add("buildingColored", buildingColored);
            }

            if (!string.IsNullOrEmpty(buildingBroken))
            {
                serializer.add("buildingBroken", buildingBroken);
            }

            if (!string.IsNullOrEmpty(statue))
            {
                serializer.add("statue", statue);
            }

            if (!string.IsNullOrEmpty(owned))
            {
                serializer.add("owned", owned);
            }
            
            if (!string.IsNullOrEmpty(coloringAvailable))
            {
                serializer.add("coloringAvailable", coloringAvailable);
            }

            if (!string.IsNullOrEmpty(occupied))
            {
                serializer.add("occupied", occupied);
            }

            if (!string.IsNullOrEmpty(cataclism))
            {
                serializer.add("cataclism", cataclism);
            }

            if (!string.IsNullOrEmpty(buildingGroup))
            {
                serializer.add("buildingGroup", buildingGroup);
            }

            if (!string.IsNullOrEmpty(buildingUnderConstruction))
            {
                serializer.add("buildingUnderConstruction", buildingUnderConstruction);
            }
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            buildingName = serializer.getString("buildingName", string.Empty);
            levelNum = serializer.getString("levelNum", string.Empty);
            buildingColored = serializer.getString("buildingColored", string.Empty);
            coloringAvailable = serializer.getString("coloringAvailable", string.Empty);
            buildingBroken = serializer.getString("buildingBroken", string.Empty);
            statue = serializer.getString("statue", string.Empty);
            owned = serializer.getString("owned", string.Empty);
            occupied = serializer.getString("occupied", string.Empty);
            cataclism = serializer.getString("cataclism", string.Empty);
            buildingGroup = serializer.getString("buildingGroup", string.Empty);
            buildingUnderConstruction = serializer.getString("buildingUnderConstruction", string.Empty);

            myGoto = serializer.getString("goto", string.Empty);

            myTimeout = serializer.getString("timeout", string.Empty);
            // An empty timeout gives 0, so the first failed search already meets the limit,
            // because myCurrentTimeout ≥ 0 after adding deltaTime.
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = 0;
            }
            else
            {
                // "-1" becomes float.MaxValue, so the search waits without a practical limit.
                if (myTimeout == "-1")
                {
                    myTimeoutFloat = float.MaxValue;
                }
                else
                {
                    // Milliseconds become seconds: "2500" gives 2.5. The invariant culture parses
                    // a dot as the decimal separator on any locale, and text that is not a number
                    // throws.
                    myTimeoutFloat = float.Parse(myTimeout, CultureInfo.InvariantCulture) / 1000.0f;
                }
            }

            base.unSerialize(serializer);
        }

        /// <summary>
        /// Checks the filters one by one and rejects on the first mismatch. Name and group compare
        /// strings, level compares an int with the upgrade level, and the other flags compare
        /// getValueAsBool with the building's state.
        /// </summary>
        private bool accept(Manuscript script, BuildingObject bo)
        {
            if (!string.IsNullOrEmpty(buildingName))
            {
                VarExpression var = script.getVar(buildingName);
                if ((string) var.getValue() != bo.name)
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(levelNum))
            {
                VarExpression var = script.getVar(levelNum);
                if (TypeConvert.asInt(var.getValueAsFloat()) != bo.getUpgradeLevel())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(buildingColored))
            {
                VarExpression var = script.getVar(buildingColored);
                if (var.getValueAsBool() != bo.isColored())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(buildingBroken))
            {
                VarExpression var = script.getVar(buildingBroken);
                if (var.getValueAsBool() != bo.isBroken())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(statue))
            {
                VarExpression var = script.getVar(statue);
                if (var.getValueAsBool() != bo.hasStatue())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(owned))
            {
                VarExpression var = script.getVar(owned);
                if (var.getValueAsBool() != bo.isOwned())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(occupied))
            {
                VarExpression var = script.getVar(occupied);
                if (var.getValueAsBool() != bo.isOccupied())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(cataclism))
            {
                VarExpression var = script.getVar(cataclism);
                if (var.getValueAsBool() != bo.isCataclism())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(buildingGroup))
            {
                VarExpression var = script.getVar(buildingGroup);
                if ((string) var.getValue() != bo.getBuildingInfo().myGroup.ToString())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(buildingUnderConstruction))
            {
                VarExpression var = script.getVar(buildingUnderConstruction);
                // The text is compared with bool.ToString(), which gives "True" or "False", so a
                // variable holding "true" in lower case never matches.
                if ((string) var.getValue() != bo.isUnderConstruction().ToString())
                {
                    return false;
                }
            }
            else
            {
                // With no under-construction filter, buildings under construction are always
                // skipped.
                if (bo.isUnderConstruction())
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(coloringAvailable))
            {
                VarExpression var = script.getVar(coloringAvailable);
                // Only this filter queries the fresco action, asking whether it can process.
                if (var.getValueAsBool() != bo.getFrescoAction().canProcess())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Scans buildings in list order and returns the first match, so with two matches the one
        /// earlier in getBuildings() wins; null means none matched.
        /// </summary>
        private Transform find(Manuscript script)
        {
            List<BuildingObject> buildings = EgyptBootManager.getBuildingsManager().getBuildings();
            for (var i = 0; i < buildings.Count; i++)
            {
                BuildingObject building = buildings[i];
                if (accept(script, building))
                {
                    return building.transform;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false while the search is still failing and within the timeout. It returns true
        /// once a building is found or the timeout ends without a goto; with a goto it returns the
        /// result of gotoLabel.
        /// </summary>
        public override bool execute(Manuscript script, float deltaTime)
        {
            Transform found = find(script);
            if (found != null)
            {
                Debug.Log("FOUND");
                VarExpression resultVar = script.getVar(myResultVarName);
                resultVar.setObjectValue(found.gameObject);
                // clear resets the waited time, so a later run of this expression starts its
                // timeout from zero.
                clear();
                return true;
            }

            // With timeout "1000" (1 s) and 0.3 s frames, the fourth failed call brings the total
            // to 1.2 ≥ 1 and stops waiting.
            myCurrentTimeout += deltaTime;

            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression gotoLabelVar = script.getVar(myGoto);
                    clear();
                    // The goto variable holds the label name. On timeout the result variable is
                    // left unwritten.
                    return script.gotoLabel((string)gotoLabelVar.getValue());
                }
                else
                {
                    clear();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resets the base state as well as the waited time; every path that stops waiting calls it
        /// first.
        /// </summary>
        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }
}
