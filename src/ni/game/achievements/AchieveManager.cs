/*
 * Keeps a static logic layer for achievements that is separate from the game's own LogicManager.
 * Each game variable gets a mirror float named "userprofile.<name>" in a private manager, and a
 * ListenerHolder feeds it only the increases of the source. loadConfig must run first: it destroys
 * old holders, rebuilds the mirrors from the user profile under a gameplay-mode prefix, then loads
 * achievements from the config file. reset reloads mirror values and completion flags from the
 * profile. startListen arms incomplete achievements, _tick advances the private manager, and save
 * writes values back to the profile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ni.algo.types;
using ni.events;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.serialization;
using ni.utils.math;
using ni.utils.calc;

namespace ni.game.achievements
{
	public class AchieveManager
	{
		/// <summary>
		/// Links one source variable to one destination variable for the holder's lifetime.
		/// Destroying the holder runs the hook, which removes the listener by the id returned when
		/// it was added.
		/// </summary>
		public class	ListenerHolder : Destroyable
		{
			private	CalcVarBase	myDestVar;
			private	ulong		myId;
			
			public ListenerHolder(CalcVarBase	srcVar, CalcVarBase destVar) : base(null)
			{
				myDestVar = destVar;
				
				myId = srcVar.addValueListener(setValueListener);
				
				addHandler(new HookHandler(
					delegate()
					{
						srcVar.removeValueListener(myId);
					}
				));
			}
			
			/// <summary>
			/// Only increases are passed on. A source going from 3 to 5 adds 2 to the destination,
			/// while a move from 5 to 2 leaves it unchanged, so the destination keeps adding up
			/// growth even when the source falls back.
			/// </summary>
			public	void	setValueListener(CalcVarBase	calcVar, object	oldValue, object newValue)
			{
				float	tOld	= TypeConvert.asFloat(oldValue);
				float	tNew	= TypeConvert.asFloat(newValue);
				float	tDelta	= tNew - tOld;
				
				if (tDelta > 0)
				{
					myDestVar.inc(tDelta);
				}
			}
			
			public	void	reset()
			{	
				// The key is the current mode + "_" + the destination's name, which is the same
				// key that save() writes and loadConfig seeds from.
				float	tValue = Core.userProfile.getFloat(Core.getCurrentGameplayMode() + "_" + myDestVar.getName());
				myDestVar.setValue(tValue);
			}
		}
		
		/// <summary>
		/// These static fields are all replaced or cleared by loadConfig; until then the lists are
		/// empty, and the manager has no variables.
		/// </summary>
		private static	LogicManager		myLogicManager		= new LogicManager();
		private static	List<Achieve>		myAchievements		= new List<Achieve>();
		private static	List<ListenerHolder>	myHolders			= new List<ListenerHolder>();
		
		public static	void	loadConfig()
		{
			// Old holders are destroyed before being dropped, so their listeners are detached from
			// the source variables.
			for (int i = 0; i < myHolders.Count; ++i)
			{
				myHolders[i].destroy();
			}
			myHolders.Clear();
 			
			// A fresh manager drops the mirrors of the previous load, and the triggers of the
			// achievements built on them go with it.
			myLogicManager = new LogicManager();
			
			myAchievements = new List<Achieve>();
			
			List<CalcVarBase> vars = Core.logicManager.getVariables();
			
			for (int i = 0; i < vars.Count; ++i)
			{
				string tName = "userprofile." + vars[i].getName();
				myLogicManager.addVariableFloat(tName, string.Empty, Core.userProfile.getFloat(Core.getCurrentGameplayMode() + "_"+ tName), string.Empty);
				// tryGetVariable returns the mirror just added under tName, so each holder pairs a
				// source with its own mirror.
				myHolders.Add(new ListenerHolder(vars[i], myLogicManager.tryGetVariable(tName)));
			}
			
			// config. read
			JsonSerializer	tSerializer	= JsonSerializer.createFromTextFile("Config/achievements", true);
			JsonSerializer.Array	tAchieves = tSerializer.getArray("achievements");
			
			if (tAchieves != null)
			{
				for (int i = 0; i < tAchieves.size(); ++i)
				{
					Achieve tAchieve = new Achieve(myLogicManager);
					
					// A failing entry is logged and skipped, and the remaining entries still load.
					// Only entries that parse get added to the list.
					try
					{
						tAchieve.unSerialize(tAchieves.getItem(i));
						myAchievements.Add(tAchieve);
					}
					catch (Exception ex)
					{
						Debug.LogError("Cannot unserialize achievement: " + ex.Message);
					}
				}
			}
		}
		
		public	static	int		getAchievesCount()
		{
			return myAchievements.Count;
		}
		
		public	static	Achieve	getAchieve(string	achieveId)
		{
			// This is a linear search that returns the first matching id, or null when none match.
			for (int i = 0; i < myAchievements.Count; ++i)
			{
				if (myAchievements[i].getId() == achieveId)
				{
					return myAchievements[i];
				}
			}
			
			return null;
		}
		
		public	static	void	reset()
		{
			for (int i = 0; i < myHolders.Count; ++i)
			{
				ListenerHolder	holder	= myHolders[i];
				holder.reset();
			}
			
			for (int i = 0; i < myAchievements.Count; ++i)
			{
				// Uses the same mode + "_ACHIEVE_COMPLETED_" + id key that save writes.
				myAchievements[i].setCompleted(Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_ACHIEVE_COMPLETED_" + myAchievements[i].getId()));
			}
		}
		
		public	static	void	setAchieveCompleted(string	achieveId, bool	isCompleted)
		{
			for (int i = 0; i < myAchievements.Count; ++i)
			{
				// Only the first achievement with this id is changed. An unknown id does nothing,
				// and the change does not start or stop listening.
				if (myAchievements[i].getId() == achieveId)
				{
					myAchievements[i].setCompleted(isCompleted);
					break;
				}
			}
		}
		
		public	static	void	startListen()
		{
			for (int i = 0; i < myAchievements.Count; ++i)
			{
				// Completed achievements are not armed, so reset should restore the flags before
				// this is called.
				if (!myAchievements[i].getCompleted())
				{
					myAchievements[i].startListen();
				}
			}
		}
		
		public	static	void	stopListen()
		{
			for (int i = 0; i < myAchievements.Count; ++i)
			{
				// Every achievement is told to stop, including those that were never started.
				myAchievements[i].stopListen();
			}
		}
		
		public	static	void	save()
		{
			List<CalcVarBase>	vars = myLogicManager.getVariables();
			
			for (int i = 0; i < vars.Count; ++i)
			{
				float value = TypeConvert.asFloat(vars[i].getValue());
				
				// Zero values are skipped, so a zero never overwrites a stored value. Likewise,
				// completion is only ever written as true below.
				if (value != 0)
				{
					Core.userProfile.setFloat(Core.getCurrentGameplayMode() + "_" + vars[i].getName(), value);
				}
			}
			
			for(int	i = 0; i < myAchievements.Count; ++i)
			{
				if (myAchievements[i].getCompleted())
				{
					Core.userProfile.setBool(Core.getCurrentGameplayMode() + "_ACHIEVE_COMPLETED_" + myAchievements[i].getId(), true);
				}
			}
			
			Core.userProfile.save();
		}
		
		public	static	void	_tick()
		{
			myLogicManager._tick();
		}
	}
} // namespace ni.game.achievements
