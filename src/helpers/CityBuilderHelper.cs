/*
 * Static queries over game logic variables and the user profile. Resource checks read logic
 * variables, mapping "workers" to "global.workers", and report whether the stock covers a required
 * amount. Building checks test whether a kind's current counter is above zero, and amulet and
 * science checks read profile flags prefixed with the current gameplay mode. It also cycles
 * through a comma-separated list of break timeouts and converts between grid cell indices and x/y
 * using the level grid's row width.
 */
using System;
using ni;
using ni.utils.math;
using game;
using ni.utils.calc;
using UnityEngine;
using Core = ni.Core;

namespace helpers
{
    public static class CityBuilderHelper
    {
        /// <summary>
        /// Returns whether the named resource's stock, truncated to int, covers resValue. For
        /// example, stock 7 and resValue "10" give -3, so the result is false.
        /// </summary>
        public static bool checkResource(string resName, string resValue)
        {
            CalcVarBase resourceAmount;
            if (resName == "workers")
            {
                resourceAmount = Core.logicManager.getVariable("global.workers");
            }
            else
            {
                resourceAmount = Core.logicManager.getVariable(resName);    
            }
            
            int intResValue = 0;
            // A resValue that fails to parse leaves 0, so the check then passes whenever the stock
            // is not negative.
            int.TryParse(resValue, out intResValue);

            int remainResource = (int) resourceAmount.getValue() - intResValue;
            if (remainResource < 0)
            {
                return false;
            }

            return true;
        }

        public static bool checkResources(VariablesList resourcesList, float mul = 1)
        {
            bool result = true;
            // Every entry is checked even after one fails, and result only ever goes from true to
            // false, so one shortfall makes the whole list fail.
            resourcesList.forEach((v) =>
            {
                CalcVarBase resourceAmount = null;
                if (v.getName() == "workers")
                {
                    resourceAmount = Core.logicManager.getVariable("global.workers");    
                }
                else
                {
                    resourceAmount = Core.logicManager.getVariable(v.getName());    
                }
                
                var resValue = (int) v.getValue();
                // The requirement is scaled by mul and then truncated. With mul 1.5 a need of 5
                // becomes (int)7.5 = 7, so a stock of 7 passes.
                int remainResource = (int) resourceAmount.getValue() - (int) ((float)resValue * mul);
                if (remainResource < 0)
                {
                    result = false;
                }
            });

            return result;
        }

        /// <summary>
        /// -1 marks that the timeout list has not been parsed yet; after the first call the index
        /// is never -1 again.
        /// </summary>
        private static int myTimeoutBeforeBuildingBrokenIndex = -1;
        private static int[] myTimeoutBeforeBuildingBrokenArray;
        /// <summary>
        /// Each call advances one shared index and returns the next value, wrapping at the end. For
        /// the list "3,5" calls give 3, 5, 3, 5 and so on.
        /// </summary>
        public static int getTimeoutBeforeBuildingBroken()
        {
            // Parsing happens only on the first call; int.Parse throws on any entry that is not an
            // integer.
            if (myTimeoutBeforeBuildingBrokenIndex == -1)
            {
                var values = EgyptSourcesConstants.TimeoutBeforeBuildingBroken.Split(',');
                myTimeoutBeforeBuildingBrokenArray = new int[values.Length];

                for (var i = 0; i < values.Length; i++)
                {
                    myTimeoutBeforeBuildingBrokenArray[i] = int.Parse(values[i]);
                }
            }

            myTimeoutBeforeBuildingBrokenIndex++;
            // Past the last value the index wraps back to the first.
            if (myTimeoutBeforeBuildingBrokenIndex == myTimeoutBeforeBuildingBrokenArray.Length)
            {
                myTimeoutBeforeBuildingBrokenIndex = 0;
            }
            
            return myTimeoutBeforeBuildingBrokenArray[myTimeoutBeforeBuildingBrokenIndex];
        }
        
        /// <summary>
        /// Counts amulet logic variables whose profile flag
        /// "&lt;mode&gt;_FOUND_AMULET_&lt;name&gt;" is true, where name is the variable name
        /// without "global.amulet.", so "global.amulet.sun" checks "..._FOUND_AMULET_sun".
        /// </summary>
        public static int getFoundAmuletsCount()
        {
            int foundAmuletsCount = 0;
            var amulets = Core.logicManager.getVariables("amulet");
            foreach (var amulet in amulets)
            {
                var amuletName = amulet.getName().Replace("global.amulet.", string.Empty);
                if (Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_FOUND_AMULET_" + amuletName))
                {
                    foundAmuletsCount++;
                }
            }

            return foundAmuletsCount;
        }

        public static bool isScienceItemExplored(int itemNum)
        {
            return Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_SCIENCE_EXPLORED_" + itemNum);
        }

        /// <summary>
        /// Each isThere check reads that building kind's "global.&lt;kind&gt;.current.counter" and
        /// is true only when it is above zero.
        /// </summary>
        public static bool isThereQuarry()
        {
            CalcVarBase quarryCounter = Core.logicManager.getVariable("global.quarry.current.counter");
            return TypeConvert.asInt(quarryCounter.getValue()) > 0;
        }
        
        public static bool isThereWorkshop()
        {
            CalcVarBase workshopCounter = Core.logicManager.getVariable("global.workshop.current.counter");
            return TypeConvert.asInt(workshopCounter.getValue()) > 0;
        }
        
        public static bool isThereStable()
        {
            CalcVarBase stableCounter = Core.logicManager.getVariable("global.stable.current.counter");
            return TypeConvert.asInt(stableCounter.getValue()) > 0;
        }
        
        public static bool isThereCouncil()
        {
            CalcVarBase councilCounter = Core.logicManager.getVariable("global.council.current.counter");
            return TypeConvert.asInt(councilCounter.getValue()) > 0;
        }
        
        public static bool isThereBarracks()
        {
            CalcVarBase barracksCounter = Core.logicManager.getVariable("global.barracks.current.counter");
            return TypeConvert.asInt(barracksCounter.getValue()) > 0;
        }

        /// <summary>
        /// Row-major indexing that strides by size_x, as the grid lays out its cells. For example,
        /// with size_x 10, (3, 2) gives 23.
        /// </summary>
        public static int getIndex(int x, int y)
        {
            int sizeX = EgyptLevel.getLevelGridData().size_x;
            return y * sizeX + x;
        }

        /// <summary>
        /// getX and getY invert getIndex: with size_x 10, index 23 gives x 3 and y 2.
        /// </summary>
        public static int getX(int index)
        {
            int sizeX = EgyptLevel.getLevelGridData().size_x;
            return index % sizeX;
        }

        public static int getY(int index)
        {
            int sizeX = EgyptLevel.getLevelGridData().size_x;
            return index / sizeX;
        }

        /// <summary>
        /// Offsets are applied to x and y before rebuilding the index. With size_x 10, index 23 and
        /// offsets (1, 1) go to (4, 3), which is element 34, and that cell's world position is
        /// returned.
        /// </summary>
        public static Vector2 getCellPosition(int index, int offsetX = 0, int offsetY = 0)
        {
            return EgyptLevel.getLevelGrid().myElements[getIndex(getX(index) + offsetX, getY(index) + offsetY)].gameObject.transform.position;
        }
    }
}
