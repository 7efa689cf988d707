/*
 * Stands in for a building as a display object: it creates a real BuildingObject on the level
 * grid, copies its stored state into it and parents it at a hover point. The state fields are
 * filled first, through setBuildingLevelNum or unSerialize, and initialize then pushes them to the
 * new building, so they must be set before initialize runs. serialize writes those fields with
 * features and user data, and unSerialize reads them back and rebuilds the building by calling
 * initialize.
 */
using ni;
using ni.serialization;
using ni.game.based;
using game.grid;
using UnityEngine;

namespace game
{
    public class BuildingSubstitute : DisplayObject
    {
        string myBuildingName;
        int myCellIndex;
        float myHoverCenterX;
        float myHoverCenterY;
        int myLevelNum;
        bool myBuildingColored;
        bool myBuildingBroken;
        bool myStatue;
        bool myOccupied;

        /// <summary>
        /// Defaults to true, the same default unSerialize uses when the owned key is absent.
        /// </summary>
        bool myOwned = true;

        bool myCataclism;

        BuildingObject myBuildingObject;

        public BuildingSubstitute()
        {
           
        }

        /// <summary>
        /// Name, cell and hover point are stored before any check, so they stay set even when this
        /// returns false for a missing level grid or a failed creation.
        /// </summary>
        public bool initialize(string buildingName, int cellIndex, float hoverCenterX, float hoverCenterY)
        {
            myBuildingName = buildingName;
            myCellIndex = cellIndex;

            myHoverCenterX = hoverCenterX;
            myHoverCenterY = hoverCenterY;

            GridObject go = EgyptLevel.getLevelGrid();

            if (go == null)
                return false;

            EgyptLevelBase obj = BuildingObject.create(myBuildingName, cellIndex, go);
            
            if (obj == null)
                return false;

                        
            myBuildingObject = obj.GetComponent<BuildingObject>();
            

            myBuildingObject.name = buildingName;

            // These setters read the current state fields, so values given to setBuildingLevelNum
            // after this point do not reach this building.
            myBuildingObject.setUpgradeLevel(myLevelNum);
            myBuildingObject.setColored(myBuildingColored);
            myBuildingObject.setBroken(myBuildingBroken);            
            myBuildingObject.setHasStatue(myStatue);
            myBuildingObject.setOwned(myOwned);

            myBuildingObject.setOccupied(myOccupied);
            myBuildingObject.setCataclism(myCataclism);
            myBuildingObject.applyCurrentState(true);

            myBuildingObject.unSerializeUserData(getSerializerForUserData());

            go.setHover(1, 1, null);

            obj.getGrid().setVisible(false, false);
            obj.getGrid().setShowHover(false);         

            this.addChild(obj);

            // The substitute sits at the hover point and the building at zero local offset, so the
            // building appears exactly there; the z of 1 is then replaced by a local z of 0 below.
            this.transform.position = new Vector3(myHoverCenterX, myHoverCenterY, 1);

            obj.transform.localPosition = Vector3.zero;

            // Runs once after a delay of 100; the delegate reads the field when it runs, so it
            // acts on whichever building is stored then.
            Core.jobProcessor.queueJob(100, delegate { myBuildingObject.forceMaterialRecreation();}, "material", false); //material recreation        

            this.transform.SetLocalZ(0);

            return true;
        }

        public override void serialize(JsonSerializer serializer)
        {
            serializer.add("class", GetType().ToString());

            serializer.add("buildingName", myBuildingName);
            serializer.add("cellIndex", myCellIndex);
            serializer.add("levelNum", myLevelNum);
            serializer.add("buildingColored", myBuildingColored);
            serializer.add("buildingBroken", myBuildingBroken);
            serializer.add("statue", myStatue);
            serializer.add("owned", myOwned);
            serializer.add("occupied", myOccupied);
            serializer.add("cataclism", myCataclism);

            serializer.add("hoverCenterX", myHoverCenterX);
            serializer.add("hoverCenterY", myHoverCenterY);

            this.serializeFeatures(serializer);
            this.serializeUserData(serializer);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {

        }

        /// <summary>
        /// Features and user data are read first, and the state fields before initialize, because
        /// initialize applies those fields and hands user data to the building. Hover coordinates
        /// come back rounded to two decimals.
        /// </summary>
        public override void unSerialize(JsonSerializer serializer)
        {
            this.unSerializeFeatures(serializer);
            this.unSerializeUserData(serializer);

            this.name = serializer.getString("name", string.Empty);

            myLevelNum = serializer.getInt("levelNum", 0);
            myBuildingColored = serializer.getBool("buildingColored", false);
            myBuildingBroken = serializer.getBool("buildingBroken", false);
            myStatue = serializer.getBool("statue", false);
            myOwned = serializer.getBool("owned", true);
            myOccupied = serializer.getBool("occupied", false);
            myCataclism = serializer.getBool("cataclism", false);

            this.initialize(
                serializer.getString("buildingName", string.Empty),
                serializer.getInt("cellIndex", 0),
                serializer.getFloatRounded2("hoverCenterX", 0),
                serializer.getFloatRounded2("hoverCenterY", 0));

            // GameObject is the Unity default name for a new object; while the name is still that
            // or the class name, it takes the building name instead.
            if (this.gameObject.name == "GameObject" || this.gameObject.name == "BuildingSubstitute")
                this.gameObject.name = myBuildingName;
        }


        /// <summary>
        /// Only stores the state; it reaches a building when initialize next runs.
        /// </summary>
        public void setBuildingLevelNum(int levelNum, bool buildingColored, bool buildingBroken, bool statue, bool owned, bool occupied, bool cataclism)
        {
            myLevelNum = levelNum;
            myBuildingColored = buildingColored;
            myBuildingBroken = buildingBroken;
            myStatue = statue;
            myOwned = owned;
            myOccupied = occupied;
            myCataclism = cataclism;
        }

    }
}
