/// <summary>
/// ProgressBar class.
/// @~russian Класс полоски жизни.

using ni.algo.data;
using ni.resources;
using ni.serialization;
using ni.ui;
using ni.utils.file;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// Progress bar made of a background sprite, a stretchable Multiline child named bar and an
	/// optional upperLayer child. A skin path supplies the resources path_0, path_bar and path_1.
	/// Each update, the bar's last part is resized to the value's fraction of the range.
	/// </summary>
	[ExecuteInEditMode]
	public class NIProgressbar : SpriteObject
	{
		/// <summary>
		/// Found lazily by getMyBar. While no child named bar exists it stays null, and every call
		/// logs again.
		/// </summary>
		private Multiline                   myBar;
		private SpriteObject 				myUpperLayer;
		
		private float                       myMinValue;
		private float                       myMaxValue = 100;
		private float                       myCurrentValue;
		// Max and min UV texture of a bar.
		private float                       myBarMinUVX;
		/// <summary>
		/// UV range captured from the bar when it is first found, taken from myUVX entries 1 and 3.
		/// </summary>
		private float                       myBarMaxUVX;
		// Witd of a bar in pixels.
		private float                       myBarWidth;
		
		private string 						mySpritesPath = string.Empty;
		
		public DropDownList					Skin = new DropDownList("ProgressbarSkinEnum");

		override protected void onCreated()
		{
			base.onCreated();
			
			registerForUpdates();
		}
		
		
		/// <summary>
		/// Caches the bar on the first successful lookup. It also records the bar's UV range and
		/// full width at that moment, which all later width calculations scale against.
		/// </summary>
		public Multiline getMyBar()
		{
			if (myBar == null)
			{
				myBar = getChildByName<Multiline>("bar");
				if (myBar == null)
				{
					Debug.LogError("bar was not found for UIWindowTasksObject object");
				}
				else
				{
					myBarMinUVX = myBar.myUVX[1];
					myBarMaxUVX = myBar.myUVX[3];
					myBarWidth = myBar.getWindowWidth();
				}
			}
			return myBar;
		}
		
		public float getValue()
		{
			return myCurrentValue;
		}
		
		public void setValue(float value)
		{
			// Values are clamped into [min, max]. Changing min or max later does not re-clamp the
			// stored value.
			if (value < myMinValue)
				myCurrentValue = myMinValue; 
			else if (value > myMaxValue)
				myCurrentValue = myMaxValue; 
			else
				myCurrentValue = value; 
		}
		
		public void setMinValue(float value)
		{
			myMinValue = value;
		}
		
		public float getMaxValue()
		{
			return myMaxValue;
		}
		
		public void setMaxValue(float value)
		{
			myMaxValue = value;
		}
		
		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("spritesPath", mySpritesPath);
		}
		
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			// The sprite path is read before the base, then applied, and only then does onCreated
			// run.
			mySpritesPath = serializer.getString("spritesPath", string.Empty);
			base._unSerializeImpl(serializer, false);
			setSprites(mySpritesPath);

			if (callOnCreate)
				onCreated();	
		}

		public void setSprites(string pathToImage)
		{
			this.mySpritesPath = pathToImage;

			Resource<Sprite> background = Core.resourceManager.getResource<Sprite>(pathToImage + "_0");
			
			if (background == null || background.resObject == null)
			{
				log.e("red", "NIProgressbar", "Sprite \"" + pathToImage + "_0\" not found in progressbar \"" + name + "\"");
			}
			
			// Ensures a renderer and a box collider exist before a sprite is assigned. The
			// collider is sized to the background sprite when it loads.
			gameObject.GetOrCreate<SpriteRenderer>();
			setCollider(gameObject.GetOrCreate<BoxCollider>());
			// A missing background sprite was only logged above; it is set and its bounds are read
			// only when it exists.
			if (background != null && background.resObject != null)
			{
				setSprite(background.resObject);
				setColliderSize(background.resObject.bounds.size.x, background.resObject.bounds.size.y);
			}

			if (getMyBar())
				getMyBar().setTexture(pathToImage + "_bar");
			
			myUpperLayer = getChildByName<SpriteObject>("upperLayer");
			
			if (myUpperLayer)
			{
				myUpperLayer.myPath = pathToImage + "_1";
				
				Resource<Sprite> upperLayer = Core.resourceManager.getResource<Sprite>(pathToImage + "_1");
				
				if (upperLayer == null || upperLayer.resObject == null)
				{
					log.e("red", "NIProgressbar", "Sprite \"" + pathToImage + "_1\" not found in progressbar \"" + name + "\"" );
				}
				else
				{
					myUpperLayer.setSprite(upperLayer.resObject);
				}
			}
		}

		public static string[] getSkinNames()
		{
			log.i("green", "debug", "getSkinNames");
			string[] names = System.IO.Directory.GetFiles(STDPath.AssetsResourcesCommonTexturesPath + "/ui/progressbars/", "*.png");
			for (int i = 0; i < names.Length; ++i)
				names[i] = System.IO.Path.GetFileNameWithoutExtension(names[i]);
			return names;
		}

		[Button]
		public void applySkin()
		{
			// Skin names come from the Skin selection. The common textures folder that
			// getSkinNames scans holds these as png files.
			setSprites("Textures/ui/progressbars/" + Skin.value);
		}



		protected override void onUpdateEvent()
		{
			if (getMyBar() != null)
			{
				// percent of a bar:
				float percent = (myBarMaxUVX - myBarMinUVX) * (myCurrentValue - myMinValue) / (myMaxValue - myMinValue);
				
				// Optimization: set new value only, if it has been changed.
				if (getMyBar().getPartWidth(3) != percent * myBarWidth)
				{
					// UV entry 2 is moved back from the maximum by the same fraction that part 3
					// is given in width.
					getMyBar().myUVX[2] = myBarMaxUVX - percent;
					getMyBar().setPartWidth(3, percent * myBarWidth);
					getMyBar().applyModifications();
				}
			}
		}
	}
}
