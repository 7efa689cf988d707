/*
 * Builds sprite objects that animate by swapping the vertices and UVs of a single quad mesh, frame
 * by frame. The static constructor reads the atlas list from config once and fills a catalog of
 * entries by name plus an index of names by category. createFromResource or createFromJson turns a
 * catalog entry into an instance: unSerialize parses its sequences and builds the mesh, a material
 * is made from the entry's atlas texture, and mesh filter and renderer are attached to a
 * BaseObjectHolder, with any "up" entry added recursively as a child. setSequence must run before
 * update or setFrame, because they read the current sequence it sets.
 */
namespace ni.animation.mesh
{
using System.Collections.Generic;
using System.Linq;
using ni.exceptions;
using ni.game.based;
using ni.utils.str;
using ni.@async;
using ni.serialization;
using UnityEngine;

public class MeshAnimator: ISerializable
{
    /// <summary>
    /// One shader shared by every instance; each instance still gets its own Material in
    /// createFromJson.
    /// </summary>
    private static Shader shader = Shader.Find("Unlit/Transparent");
	public Mesh myMesh;
    private string myName = "<noname>";
    
    /// <summary>
    /// Sequences by name; with duplicate names in the data the later one wins here, while both stay
    /// in the arrays below.
    /// </summary>
    private Dictionary<string, Sequence> mySequencesMap = new Dictionary<string, Sequence>();
    /// <summary>
    /// Parallel to mySequences: position i holds the name of the sequence whose myIndex is i.
    /// </summary>
    private string[] mySequencesNames;
    private Sequence[] mySequences;
    private Sequence myCurrentSequence;
    
    private int mySequenceFrameCount;
    private int myCurFrameIndex;
    
    /// <summary>
    /// Seconds per frame of the current sequence, 1 / fps.
    /// </summary>
    private float mySequenceFrameTime;
    /// <summary>
    /// Time left before the current frame is replaced; update counts it down.
    /// </summary>
    private float myCurFrameTime;
    
    private bool myPlaying = true;
    
    private MeshRenderer myRenderer;
    private BaseObjectHolder myBaseObject;
    
    /// <summary>
    /// Catalog of every loaded entry by name, each carrying the "atlas" path of the file it came
    /// from; shared by all instances.
    /// </summary>
    static private Dictionary<string, JsonSerializer> myObjects = new Dictionary<string, JsonSerializer>();
    /// <summary>
    /// Category value (the entry's "t" field) to the names filed under it.
    /// </summary>
    static private Dictionary<string, List<string>> myCategoriesMap = new Dictionary<string, List<string>>();
    
    /// <summary>
    /// Runs once before first use of the class; if a config file fails to load, the type cannot be
    /// used.
    /// </summary>
    static MeshAnimator()
    {
        List<JsonSerializer> ups = new List<JsonSerializer>();
        JsonSerializer metaJson = JsonSerializer.createFromTextFile("Config/meshAnimator", true);
        JsonSerializer.Array atlases = metaJson.getArray("atlases");
        for (int i = 0; i < atlases.size(); i++)
        {
            string atlasPath = atlases.getItem(i).getString("path", string.Empty);
            // Each atlas path names a texture resource; its entry list is read from the same path
            // with "MA" appended.
            JsonSerializer atlasMetaJson = JsonSerializer.createFromTextFile(atlasPath + "MA", true);
            JsonSerializer.Array objects = atlasMetaJson.getArray("objects");
            for (int j = 0; j < objects.size(); j++)
            {
                JsonSerializer obj = objects.getItem(j);
                string name = obj.getString("name", string.Empty);
                // Records the source atlas on the entry so createFromJson can load the matching
                // texture later.
                obj.add("atlas", atlasPath);
                // Any name containing "Up" is held back and attached to its base entry only after
                // every atlas is read, so a base entry from any atlas can receive it.
                if (name.Contains("Up"))
                {
                    ups.Add(obj);
                    continue;
                }
                
                // The first entry with a given name is kept; later duplicates are logged and
                // dropped.
                if (myObjects.ContainsKey(name))
                {
                    Debug.LogError("duplicate name = " + name);
                    continue;
                }
                myObjects.Add(name, obj);
                
                // Only names for which indexOfCapitalLetter returns -1 are filed under a category;
                // others stay reachable by name only.
                if (name.indexOfCapitalLetter() == -1)
                {
                    string type = obj.getString("t", string.Empty);
                    List<string> list;
                    myCategoriesMap.TryGetValue(type, out list);
                    if (list == null)
                    {
                        list = new List<string>();
                        myCategoriesMap[type] = list;
                    }
                    list.Add(name);
                }
            }
        }
        // The base name is the prefix before the index returned by indexOfCapitalLetter; if no
        // entry with that name was loaded, the dictionary indexer throws KeyNotFoundException.
        for (int i = 0; i < ups.Count; i++)
        {
            JsonSerializer obj = ups[i];
            string name = obj.getString("name", string.Empty);
            int index = name.indexOfCapitalLetter();
            string objName = name.Substring(0, index);
            myObjects[objName].addObject("up", obj);
        }
    }
    
    public void setName(string name)
    {
        this.myName = name;
    }
    
    public string getName()
    {
        return this.myName;
    }
    
    /// <summary>
    /// Returns the instance's own array, not a copy, so changes by the caller show up here.
    /// </summary>
    public string[] getSequences()
    {
        return this.mySequencesNames;
    }
    
    /// <summary>
    /// Throws IllegalArgumentException for an unknown name, unlike getSequenceIndex, which returns
    /// -1.
    /// </summary>
    public int setSequence(string sequenceName)
    {
        Sequence sequence;
        this.mySequencesMap.TryGetValue(sequenceName, out sequence);

        if (sequence == null)
        {
            throw new IllegalArgumentException("Sequence not found: " + sequenceName);
        }
        
        this.setSequence(sequence.myIndex);
        return sequence.myIndex;
    }
    
    /// <summary>
    /// Rewinds to frame 0 and shows it at once; the index is not range-checked, so a bad value
    /// throws IndexOutOfRangeException.
    /// </summary>
    public void setSequence(int sequenceIndex)
    {
        this.myCurrentSequence = this.mySequences[sequenceIndex];
        
        mySequenceFrameCount = this.myCurrentSequence.myFrames.Length;
        myCurFrameIndex = 0;
        
        // For example fps 12 gives about 0.083 s per frame; an fps of 0 (the parse default) gives
        // positive infinity, so update never moves past frame 0.
        this.mySequenceFrameTime = 1 / (float)this.myCurrentSequence.myFPS;
        this.myCurFrameTime = this.mySequenceFrameTime;
        
        Frame frame = this.myCurrentSequence.myFrames[myCurFrameIndex];
        this.myMesh.vertices = frame.vertices;
        this.myMesh.uv = frame.uv;
    }
    
    /// <summary>
    /// Returns -1 when the name is unknown.
    /// </summary>
    public int getSequenceIndex(string sequenceName)
    {
        Sequence sequence;
        if (this.mySequencesMap.TryGetValue(sequenceName, out sequence))
        {
            return sequence.myIndex;
        }
        return -1;
    }
    
    public void play()
    {
        this.myPlaying = true;
    }
    
    public void stop()
    {
        this.myPlaying = false;
    }
    
    /// <summary>
    /// Not range-checked, and the remaining frame time is left as it was, so the next switch comes
    /// when that leftover runs out.
    /// </summary>
    public void setFrame(int frameIndex)
    {
        myCurFrameIndex = frameIndex;
        
        Frame frame = this.myCurrentSequence.myFrames[myCurFrameIndex];
        this.myMesh.vertices = frame.vertices;
        this.myMesh.uv = frame.uv;
    }
    
    public int getSequenceLength()
    {
        return mySequenceFrameCount;
    }

    public MeshRenderer getRenderer()
    {
        return myRenderer;
    }

    /// <summary>
    /// Advances by wall time and loops back to frame 0 after the last frame; several frames can be
    /// skipped in one call when deltaTime is large.
    /// </summary>
    public void update(float deltaTime)
    {
        // Single-frame sequences and stopped animators keep their mesh unchanged.
        if (mySequenceFrameCount == 1 || !myPlaying)
        {
            return;
        }
        this.myCurFrameTime -= deltaTime;
        if (this.myCurFrameTime < 0)
        {
            // Example: frame time 0.1, 0.05 left, deltaTime 0.27 gives -0.22; the overshoot
            // remainder is 0.02 and 2 + 1 = 3 frames pass, leaving 0.08 on the new frame.
            float timeDelta = (-this.myCurFrameTime) % this.mySequenceFrameTime;
            int deltaFrameCount = (int)((-this.myCurFrameTime) / this.mySequenceFrameTime) + 1;
            
            
            this.myCurFrameTime = this.mySequenceFrameTime - timeDelta;
            this.myCurFrameIndex += deltaFrameCount;
            // Wraps past the end, e.g. index 5 with 4 frames becomes 1.
            if (this.myCurFrameIndex >= mySequenceFrameCount)
            {
                this.myCurFrameIndex = this.myCurFrameIndex % mySequenceFrameCount;
            }
            
            Frame frame = this.myCurrentSequence.myFrames[myCurFrameIndex];
            this.myMesh.vertices = frame.vertices;
            this.myMesh.uv = frame.uv;
        }
    }
 
    public void serialize(JsonSerializer serializer)
    {
    }
    
    /// <summary>
    /// Rebuilds sequences from the "sequences" array and replaces myMesh with a fresh one-quad
    /// mesh; missing fields read as 0 or empty.
    /// </summary>
    public void unSerialize(JsonSerializer serializer)
    {
        JsonSerializer.Array sequences = serializer.getArray("sequences");
        
        this.mySequences = new Sequence[sequences.size()];
        this.mySequencesNames = new string[sequences.size()];
        for (int i = 0; i < sequences.size(); i++)
        {
            JsonSerializer sequenceJson = sequences.getItem(i);
            Sequence sequence = new Sequence();
            sequence.myIndex = i;
            sequence.myFPS = sequenceJson.getInt("fps", 0);
            this.mySequences[i] = sequence;
            
            string name = sequenceJson.getString("name", string.Empty);
            this.mySequencesNames[i] = name;
            this.mySequencesMap[name] = sequence;
            
            JsonSerializer.Array framesJson = sequenceJson.getArray("frames");
            sequence.myFrames = new Frame[framesJson.size()];
            for (int j = 0; j < framesJson.size(); j++)
            {
                JsonSerializer frameJson = framesJson.getItem(j);
                Frame frame = new Frame();
                // Pivot in px/py, quad size in w/h, atlas UV origin in u/v, UV extent in cu/cv; r
                // equal to 1 marks a rotated atlas region.
                frame.myPivot = new Vector2(frameJson.getFloat("px", 0f), frameJson.getFloat("py", 0f));
                frame.mySize = new Vector2(frameJson.getFloat("w", 0f), frameJson.getFloat("h", 0f));
                frame.myUV = new Vector2(frameJson.getFloat("u", 0f), frameJson.getFloat("v", 0f));
                frame.myUVSize = new Vector2(frameJson.getFloat("cu", 0f), frameJson.getFloat("cv", 0f));
                frame.myRotated = frameJson.getInt("r", 0) == 1;
                
                sequence.myFrames[j] = frame;
                // Vertex and UV data are computed once here, so playback only copies ready arrays
                // into the mesh.
                prepareFrameData(frame);
            }
        }

		// One quad: 4 vertices and two triangles (0,1,2) and (0,2,3), matching the corner order
		// written by prepareFrameData.
		int quadsCount = 1;
		int tris = quadsCount * 6;
		int vertCount = quadsCount * 4;
		Vector3[] newVertices = new Vector3[vertCount];
		Vector3[] newNormals = new Vector3[vertCount];
		Vector2[] uv = new Vector2[vertCount];
		int[] newTriangles = new int[tris];
		// Define the triangles
		newTriangles[0] = 0;
		newTriangles[1] = 1;
		newTriangles[2] = 2;
		
		newTriangles[3] = 0;
		newTriangles[4] = 2;
		newTriangles[5] = 3;
		// Assign them to the new mesh
		myMesh = new Mesh();
		myMesh.Clear();
		// Positions and UVs stay zero until setSequence or setFrame copies a frame in.
		myMesh.vertices = newVertices;
		myMesh.triangles = newTriangles;
		myMesh.normals = newNormals;
		myMesh.uv = uv;
    }
    
    /// <summary>
    /// Writes corners 0 to 3 as bottom-left, top-left, top-right, bottom-right, with the pivot at
    /// the origin. Example: px 16, py 0, w 32, h 64 spans x from -16 to 16 and y from 0 to 64.
    /// </summary>
    private void prepareFrameData(Frame frame)
    {
        float dx = -frame.myPivot.x;
        float dy = -frame.myPivot.y;
        float w = frame.mySize.x;
        float h = frame.mySize.y;
        
        //points
        frame.vertices[0] = new Vector3(dx, dy, 0);
        frame.vertices[1] = new Vector3(dx, dy + h, 0);
        frame.vertices[2] = new Vector3(dx + w, dy + h, 0);
        frame.vertices[3] = new Vector3(dx + w, dy, 0);
        
        //points to uv mapping
        if (frame.myRotated)
        {
            // For rotated regions each UV corner moves one position around the quad, so the atlas
            // region is sampled turned a quarter turn.
            frame.uv[3] = new Vector2(frame.myUV.x, frame.myUV.y);
            frame.uv[0] = new Vector2(frame.myUV.x, frame.myUV.y + frame.myUVSize.y);
            frame.uv[1] = new Vector2(frame.myUV.x + frame.myUVSize.x, frame.myUV.y + frame.myUVSize.y);
            frame.uv[2] = new Vector2(frame.myUV.x + frame.myUVSize.x, frame.myUV.y);
        }
        else
        {
            frame.uv[0] = new Vector2(frame.myUV.x, frame.myUV.y);
            frame.uv[1] = new Vector2(frame.myUV.x, frame.myUV.y + frame.myUVSize.y);
            frame.uv[2] = new Vector2(frame.myUV.x + frame.myUVSize.x, frame.myUV.y + frame.myUVSize.y);
            frame.uv[3] = new Vector2(frame.myUV.x + frame.myUVSize.x, frame.myUV.y);
        }
    }

    /// <summary>
    /// Needs myBaseObject, which only createFromJson assigns.
    /// </summary>
    public void setClickListener(VoidDelegate clickDelegate)
    {
        myBaseObject.myClickDelegate = clickDelegate;
    }

    public BaseObject getBaseObject()
    {
        return myBaseObject;
    }

    /// <summary>
    /// Game object behind each instance: it moves under drag and reports clicks that both start and
    /// end on its own hover collider.
    /// </summary>
    private class BaseObjectHolder: BaseObject
    {
        private bool myDrag;
        private Vector3 mouseShift;

        protected override void onStopDrag()
        {
            myDrag = false;
        }

        /// <summary>
        /// Any drag cancels a pending click. The first drag event only records the offset between
        /// object and cursor; later events keep that offset and leave z unchanged, so the object
        /// does not jump to the cursor.
        /// </summary>
        protected override void onDrag(Vector3 delta, Vector3 mouse)
        {
            myWasDown = false;
            var pt = Camera.main.ScreenToWorldPoint(mouse);
            if (myDrag == false)
            {
                myDrag = true;
                mouseShift = transform.position - pt;
            }
            else
            {
                transform.position = new Vector3(pt.x + mouseShift.x, pt.y + mouseShift.y, transform.position.z);
            }
        }

        public VoidDelegate myClickDelegate;
        private bool myWasDown = false;
        
        /// <summary>
        /// A press arms the click only when this object's hover collider is the top hit.
        /// </summary>
        protected override void onMouseDown()
        {
            if (Core.windowManager.getTopCollision().collider != getHoverCollider())
            {
                return;
            }
            myWasDown = true;
        }

        /// <summary>
        /// The armed flag is cleared before the collider check, so a release elsewhere also cancels
        /// the click.
        /// </summary>
        protected override void onMouseUp()
        {
            var wasDown = myWasDown;
            myWasDown = false;
            if (Core.windowManager.getTopCollision().collider != getHoverCollider())
            {
                return;
            }
            if (wasDown && myClickDelegate != null)
            {
                myClickDelegate.Invoke();
            }
        }
    }

    public void setPosition(Vector3 position)
    {
        this.myBaseObject.transform.position = position;
    }

    /// <summary>
    /// Also registers the object for updates; removeCollider drops the hover collider and updates
    /// but leaves the MeshCollider component attached.
    /// </summary>
    public void addCollider()
    {
        var collider = myBaseObject.GetOrCreate<MeshCollider>();
        myBaseObject.registerHoverCollider(collider);
        myBaseObject.registerForUpdates();
    }

    public void removeCollider()
    {
        myBaseObject.registerHoverCollider(null);
        myBaseObject.unRegisterForUpdates();
    }

    public Transform transform
    {
        get { return this.myBaseObject.transform; }
    }

    public static List<string> getCategories()
    {
        // A new list each call, so callers can change it freely.
        return new List<string>(myCategoriesMap.Keys);
    }

    public static List<string> getTypesForCategory(string category)
    {
        // Returns the stored list itself; an unknown category throws KeyNotFoundException.
        return myCategoriesMap[category];
    }

    /// <summary>
    /// The json must carry "atlas", which the static constructor adds to every catalog entry. The
    /// returned object has no sequence selected yet.
    /// </summary>
    public static MeshAnimator createFromJson(JsonSerializer json)
    {
        MeshAnimator obj = new MeshAnimator();
            
        obj.unSerialize(json);
        Material material = new Material(shader);
        material.mainTexture = Core.resourceManager.getResource<Texture>(json.getString("atlas", string.Empty)).resObject;
            
        obj.myBaseObject = BaseObject.createObject<BaseObjectHolder>(null, true);
        MeshFilter filter = obj.myBaseObject.addComponent<MeshFilter>();
        filter.mesh = obj.myMesh;
        obj.myRenderer = obj.myBaseObject.addComponent<MeshRenderer>();
        obj.myRenderer.sharedMaterial = material;
            
        // The "up" child is fixed on sequence 0 and offset with SetLocalZ(-1f); its own "up", if
        // any, is built the same way.
        JsonSerializer upJson = json.getObject("up");
        if (upJson != null)
        {
            MeshAnimator upObj = createFromJson(upJson);
            upObj.setSequence(0);
            obj.getBaseObject().addChild(upObj.getBaseObject());
            upObj.getBaseObject().transform.SetLocalZ(-1f);
        }
        return obj;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name not in the catalog.
    /// </summary>
    public static MeshAnimator createFromResource(string objectName)
    {
        MeshAnimator obj = createFromJson(myObjects[objectName]);
        obj.setName(objectName);
        return obj;
    }
}
}
