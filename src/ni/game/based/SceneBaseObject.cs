/*
 * Represents a level as three display layers plus an optional foreword and afterword briefing, a
 * list of scripts and a key-value property list. It saves or loads the whole set as one JSON text
 * file. save serializes into a JsonSerializer and writes the text; loadFromFile records the path,
 * parses the file and calls unSerialize, which reaches _unSerializeImpl here. The layer fields are
 * not assigned in this class, so they must exist before serializing, unserializing or adding
 * elements. Events go to children before this object handles them itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.algo.data;
using ni.audio;
using ni.editors;
using ni.game.based;
using ni.ui;
using ni.utils.calc;
using ni.serialization;
using ni.game.briefings;
using ni.exceptions;
using ni.utils.@file;
using ni.manuscript;

namespace ni.game.based {
	/// <summary>
	/// Main scene class
	/// </summary>
	public abstract class SceneBaseObject : BaseObject, ILevelObject {




		#region fields

		/// <summary>
		/// Background layer.
		/// </summary>
		protected DisplayObject myBackground;

		/// <summary>
		/// Gridground layer.
		/// </summary>
		protected DisplayObject myGridground;

		/// <summary>
		/// Foreground layer.
		/// </summary>
		protected DisplayObject myForeground;

		protected Briefing myBriefing;

		protected Briefing myAfterword;

		/// <summary>
		/// Scripts are only appended, so unserializing adds the file's scripts to whatever the list
		/// already holds.
		/// </summary>
		protected List<Manuscript> myScripts = new List<Manuscript>();

		/// <summary>
		/// Created on demand by setPropertyValue, getPropertyValue or unserialization; while it
		/// stays null, no properties object is written.
		/// </summary>
		VariablesList myPropertyValues;

		public string levelPath;

		#endregion


		protected SceneBaseObject() : base () {

		}

		/// <summary>
		/// Gets the background layer.
		/// </summary>
		/// <returns>The background layer.</returns>
		public DisplayObject getBackgroundLayer() {
			return myBackground;
		}

		/// <summary>
		/// Gets the gridground layer.
		/// </summary>
		/// <returns>The gridground layer.</returns>
		public DisplayObject getGridLayer() {
			return myGridground;
		}

		/// <summary>
		/// Gets the foreground layer.
		/// </summary>
		/// <returns>The foreground layer.</returns>
		public DisplayObject getForegroundLayer() {
			return myForeground;
		}

		public Briefing getForeword() {
			return myBriefing;
		}

		public void setForeword(Briefing foreword) {
			myBriefing = foreword;
		}

		public Briefing getAfterword() {
			return myAfterword;
		}

		public void setAfterword(Briefing afterword) {
			myAfterword = afterword;
		}

		public void addScript(Manuscript script) {
			myScripts.Add(script);
		}

		public void save(string path) {
			JsonSerializer serializer = new JsonSerializer();
			this.serialize(serializer);
			TextFile file = new TextFile(path);
			file.write(serializer.serialize());
		}

		public virtual void load(string path) {
			loadFromFile(path);
		}

		public void loadFromFile(string path) {
			// The path is stored before parsing, so it stays set even if parsing or unserializing
			// then fails.
			levelPath = path;
			JsonSerializer serializer = JsonSerializer.createFromTextFile(path, true);
			this.unSerialize(serializer);
		}

		public virtual void prepareForEditor(int xSize, int ySize) {

		}

		/// <summary>
		/// Each add element method puts the same placeholder tree sprite at its layer's origin; the
		/// sprite is parented before its local position is zeroed, so the zero is relative to the
		/// layer.
		/// </summary>
		public void addBackgroundElement() {
			SpriteObject spr = createObject<SpriteObject>();
			spr.setSprite("Textures/decor/trees_0");
			myBackground.addChild(spr);
			spr.gameObject.transform.localPosition = Vector3.zero;
		}

		public void addGridgroundElement() {
			SpriteObject spr = createObject<SpriteObject>();
			spr.setSprite("Textures/decor/trees_0");
			myGridground.addChild(spr);
			spr.gameObject.transform.localPosition = Vector3.zero;
		}

		public void addForegroundElement() {
			SpriteObject spr = createObject<SpriteObject>();
			spr.setSprite("Textures/decor/trees_0");
			myForeground.addChild(spr);
			spr.gameObject.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Dispatches the event.
		/// </summary>
		/// <returns><c>true</c>, if event was dispatched, <c>false</c> otherwise.</returns>
		/// <param name="_event">Event.</param>
		public override bool dispatchEvent(WindowEvent _event) {
			// Children get the event first, and the base class sees it only when no child consumes
			// it.
			if (dispatchEventInChildren(_event)) {
				return true;
			}
			return base.dispatchEvent(_event);
		}

		public override void serialize(JsonSerializer serializer) {
			if (myPropertyValues != null) {
				JsonSerializer propertiesSerializer = serializer.addObject("properties");
				myPropertyValues.serialize(propertiesSerializer);
			}
			JsonSerializer backgroundSerializer = serializer.addObject("background");
			myBackground.serialize(backgroundSerializer);
			JsonSerializer gridgroundSerializer = serializer.addObject("gridground");
			myGridground.serialize(gridgroundSerializer);
			JsonSerializer foregroundSerializer = serializer.addObject("foreground");
			myForeground.serialize(foregroundSerializer);
			// The scenarios array is written only when it has content. The order is foreword,
			// afterword, then scripts, but loading tells the items apart by name, not by position.
			if (myBriefing != null || myAfterword != null || myScripts.Count > 0) {
				JsonSerializer.Array array = serializer.addArray("scenarios");
				if (myBriefing != null) {
					myBriefing.serialize(array.addItem());
				}
				if (myAfterword != null) {
					myAfterword.serialize(array.addItem());
				}
				for (int i = 0; i < myScripts.Count; i++) {
					Manuscript script = myScripts[i];
					script.serialize(array.addItem());
				}
			}
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
			JsonSerializer.Array scArray = serializer.getArray("scenarios");
			if (scArray != null) {
				for (int i = 0; i < scArray.size(); i++) {
					JsonSerializer scSer = scArray.getItem(i);
					string name = scSer.getString("name", string.Empty);
					// An item named foreword or afterword replaces the current briefing, so a
					// later duplicate wins; any other name is handed to
					// ManuscriptEngine.loadScript.
					if (name == "foreword") {
						myBriefing = new Briefing();
						myBriefing.unSerialize(scSer);
					} else if (name == "afterword") {
						myAfterword = new Briefing();
						myAfterword.unSerialize(scSer);
					} else {
						Manuscript script = ManuscriptEngine.loadScript(scSer);
						myScripts.Add(script);
					}
				}
			}
			JsonSerializer prSerializer = serializer.getObject("properties");
			if (prSerializer != null) {
				myPropertyValues = new VariablesList();
				myPropertyValues.unSerialize(prSerializer);
			}
			// Layers are read last, and onCreated runs only after all three are filled, and only
			// when callOnCreate is set.
			myBackground.unSerialize(serializer.getObject("background"));
			myGridground.unSerialize(serializer.getObject("gridground"));
			myForeground.unSerialize(serializer.getObject("foreground"));
			if (callOnCreate) onCreated();
		}

		public void setPropertyValue(string key, IComparable value) {
			if (myPropertyValues == null) {
				myPropertyValues = new VariablesList();
			}
			// Setting a value creates the list if needed, so the property is written by the next
			// serialize.
			myPropertyValues.addVariable(new Variable(key, value));
		}

		public object getPropertyValue(string key) {
			// Reading also creates an empty list, so after any lookup serialize writes a
			// properties object even if no value was ever set.
			if (myPropertyValues == null) {
				myPropertyValues = new VariablesList();
			}
			return myPropertyValues.getVariableValue(key);
		}
	}
}
