/*
 * Displays the logic manager's resource variables and the global income, keeping each text current
 * through value listeners held by ResourceAmountUpdater instances. The workers entry reads as
 * workers/global workers. To keep it current, the panel listens to the global variable, and the
 * workers updater hands its text object to the panel. onCreated finds the income text and starts
 * the income progress job, which onDestroyEvent cancels. init then builds the updaters. It must
 * run after onCreated, because it adds the income updater only when that text was found.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ni;
using ni.ui;
using ni.utils.calc;
using ni.events;
using ni.game.based.text;
using ni.game.based;
using ni.tween;
using ni.@async;
using ni.game.based.ui;
using ni.tween.ease;
using helpers;

namespace ui
{
	//Sources window showing current variables values
	public class UIWindowStatusPanel : UIWindowBaseObject
	{
		private List<CalcVarBase> myVariables;
		
		/// <summary>
		/// One effect tween per variable name, shared by all updaters and reused on every change.
		/// </summary>
		private Dictionary<string, ITween> myResourceTweens = new Dictionary<string, ITween>();
		
		/// <summary>
		/// Holds the updaters whose listener methods are registered on the variables.
		/// </summary>
		private List<ResourceAmountUpdater> myListers = new List<ResourceAmountUpdater>();
		
		private TextObject myGlobalAllIncomeText;
		
		private NIProgressbar myIncomeProgressbar;
		
		private FunctionJob myIncomeProgressbarJob;
		
		private TextObject myWorkersTextObject;
		private string globalWorkers = string.Empty;
		
		private CalcVarBase calcVarGlobalWorkers;
		
		public UIWindowStatusPanel()
		{
		}
		
		/// <summary>
		/// Rebuilds the workers text from the current workers value and the new global total, e.g.
		/// 5 and 12 give "5/12". It relies on init having run and on the workers updater having set
		/// myWorkersTextObject.
		/// </summary>
		public void globalWorkersListenerHolder(CalcVarBase calcVar, IComparable oldValue, IComparable newValue)
		{
			globalWorkers = "/" + newValue;
			myWorkersTextObject.setTextAsIs(myVariables.Find(v => v.getName() == "workers").getValue() + globalWorkers);
		}
		
		public void init()
		{
			calcVarGlobalWorkers = Core.logicManager.getVariable("global.workers");
			calcVarGlobalWorkers.addValueListener(globalWorkersListenerHolder);
			globalWorkers = "/" + calcVarGlobalWorkers.getValue();
			
			myVariables = Core.logicManager.getVariables("resource");
			
			if(myGlobalAllIncomeText != null)
			{
				CalcVarBase myCalcVar = Core.logicManager.getVariable("global.all.income");
				myListers.Add(new ResourceAmountUpdater(this, myCalcVar, myGlobalAllIncomeText, null));
			}

			for (int i = 0; i < myVariables.Count; i++)
			{
				myListers.Add(new ResourceAmountUpdater(this,
				                                        myVariables[i],
				                                        getChildByName<TextObject>(myVariables[i].getName()),
				                                        getChildByName<SpriteObject>(myVariables[i].getName() + "_icon")));
			}
		}
		
		protected override void onCreated ()
		{
			myGlobalAllIncomeText = getChildByName<TextObject>("global.all.income");
			
			myIncomeProgressbar = getChildByName<NIProgressbar>("incomeProgressbar");
			// The interval is a hundredth of the income timeout, so about 100 steps of 1 fill the
			// bar once per income period. For example, a timeout of 30000 gives a step every 300.
			myIncomeProgressbarJob = Core.jobProcessor.queueJob(EgyptSourcesConstants.TimeoutBuildingIncome/100, delegate()
			{
				if(myIncomeProgressbar != null)
				{
					float tempProgress = myIncomeProgressbar.getValue() + 1;
					// Past 100 the bar wraps to 0, and it stays at 0 while the income text reads
					// "0".
					if(tempProgress > 100 ||
					   (myGlobalAllIncomeText != null &&
					 myGlobalAllIncomeText.getText() == "0"))
					{
						tempProgress = 0;
					}
						
					myIncomeProgressbar.setValue(tempProgress);
				}
			}, "IncomeProgressbarJob", true);
		}
		
		override protected void onDestroyEvent()
		{
			if (myIncomeProgressbarJob != null)
			{
				Core.jobProcessor.cancelJob(myIncomeProgressbarJob);
				myIncomeProgressbarJob = null;
			}
			
			base.onDestroyEvent();
		}
		
		private class ResourceAmountUpdater
		{
			private TextObject myTextObject;
			private string varName;
			private SpriteObject mySprite;
			private UIWindowStatusPanel myPanel;
			
			public ResourceAmountUpdater (UIWindowStatusPanel panel, CalcVarBase calcVar, TextObject textObject, SpriteObject sprite)
			{
				varName = calcVar.getName();
				myPanel = panel;
				mySprite = sprite;
				myTextObject = textObject;
				
				calcVar.addValueListener(varListenerHolder);
				
				// The workers updater registers its text with the panel and appends the global
				// total to the value.
				if(varName == "workers")
				{
					myPanel.myWorkersTextObject = myTextObject;
					myTextObject.setTextAsIs(calcVar.getValue() + myPanel.globalWorkers);
				}
				else
				{
					myTextObject.setTextAsIs(calcVar.getValue().ToString());
				}
			}
			
			public void varListenerHolder(CalcVarBase calcVar, IComparable oldValue, IComparable newValue)
			{
				if(varName == "workers")
				{
					myTextObject.setTextAsIs(newValue + myPanel.globalWorkers);
				}
				else
				{
					myTextObject.setTextAsIs(newValue.ToString());
				}
				
				if(mySprite != null)
				{
					// This variable's tween is created on its first change. On each later change
					// it is rewound and queued again, so the icon effect replays.
					ITween tween;
					if(!myPanel.myResourceTweens.ContainsKey(varName))
					{
						GameObject go = mySprite.gameObject;
						tween = CityBuilderTweenEffects.resourceProducedEffect(ref go);
						myPanel.myResourceTweens.Add(varName, tween);
					}
					else
					{
						myPanel.myResourceTweens.TryGetValue(varName, out tween);
					}
					tween.rewind();
					TweenEngine.addTween(tween);
				}
			}
		}
	}
}
