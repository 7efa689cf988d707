/*
 * Models one trade slot: a fixed amount of one calc variable is spent to receive another after a
 * timed delivery. unSerialize reads the configuration and builds three things: a greater-or-equal
 * condition on the sold resource, a rule that rescales that condition when a bonus building
 * counter changes, and listeners for delivery and level unload. Availability is pushed to the game
 * as an ExchangerAvailabilityEvent, fired only when the state flips. The delivery job is static,
 * so while any exchanger's delivery is pending, every exchanger reports itself unavailable.
 */
using System;

using ni;
using ni.serialization;
using ni.utils.calc;
using ni.@async;
using ni.ee.components;
using ni.game.logic;
using ni.events;
using ni.game.based;
using ni.ee;
using ni.utils.math;
using ni.game.gameresources.events;

using events;
using helpers;

namespace game
{	
	/**
	 * class implements an exchange of one resource for another
	 * 
	 * the exchange is possible when there is enough of the resource to sell,
	 * the bought resource is delivered after a delay
	 */	
	public class ResourceExchanger : ISerializable
	{
		private string myName;
		private string mySellResourceName;
		private string myBuyResourceName;
		private CalcRule myCanExchangeRule;
		private CalcRule myBonusBuildingCountRule;
		private CalcVarBase mySellVar;
		private CalcVarBase myBuyVar;
		private AndCondition myAndCondition;
		private int myExchangerIndex;
		private float myBuyAmount = 0;
		private float mySellAmount = 0;//this amount does NOT account bonus building state
		private int myDeliveryTime = 0;
		
		/// <summary>
		/// Last availability sent: -1 before any event, 0 after "available", 1 after "unavailable".
		/// It suppresses repeated events with the same value.
		/// </summary>
		private int checkCanExchange = -1;

		/// <summary>
		/// Shared by all exchangers; set by process and cleared by the delivered listener or on
		/// level unload.
		/// </summary>
		private static FunctionJob myDeliveryJob = null;
		
		public ResourceExchanger(int exchangerIndex)
		{
			myExchangerIndex = exchangerIndex;
		}
		
		public void serialize(JsonSerializer serializer)
		{
		}
		
		public void unSerialize(JsonSerializer serializer)
		{
			LogicManager manager = Core.logicManager;

			// The index is appended to the configured name, so "tools" with index 1 becomes "tools
			// 1". The delivered listener relies on the "tools " and "workers " prefixes.
			myName = serializer.getString("name", string.Empty) + " " + myExchangerIndex;
			
			mySellResourceName = serializer.getString("sell", string.Empty);
			mySellVar = Core.logicManager.getVariable(mySellResourceName);
			
			myBuyResourceName = serializer.getString("buy", string.Empty);
			myBuyVar = Core.logicManager.getVariable(myBuyResourceName);

			// Amounts and delivery time come from arrays indexed by this exchanger's index, so
			// exchanger 2 reads element 2 of "selling", "buying" and "delivering". A missing array
			// leaves the zero default.
			var arraySell = serializer.getArray("selling");
			if(arraySell != null)
			{
				mySellAmount = (float)arraySell.getNode(myExchangerIndex);
			}

			var arrayBuy = serializer.getArray("buying");
			if(arrayBuy != null)
			{
				myBuyAmount = (float)arrayBuy.getNode(myExchangerIndex);
			}

			var arrayDelivery = serializer.getArray("delivering");
			if(arrayDelivery != null)
			{
				myDeliveryTime = (int)arrayDelivery.getNode(myExchangerIndex);
			}

			myAndCondition= new AndCondition(manager);

			//the unique rule for current exchanger
			myCanExchangeRule = manager.addRule("canExchange", new string[0]);
			
			//to empower/decrease buy\sell amount when a specific building is presented
			string contVarName = string.Empty;

			// Only tools and workers buyers get a bonus building counter variable.
			if(myBuyResourceName == "tools")
			{
				contVarName = "global.quarry.current.counter";
			}
			else if(myBuyResourceName == "workers")
			{
				contVarName = "global.workshop.current.counter";
			}
			
			myBonusBuildingCountRule = manager.addRule("counterRule", new string[0]);
			CalcVarBase counter = manager.getVariable(contVarName);
			// Captured by the lambda below and updated on each run, this flag remembers whether
			// the bonus is applied, so each transition rescales only once.
			bool thereIsBonusBuilding = TypeConvert.asInt(counter.getValue()) > 0;
			
			myBonusBuildingCountRule.addSourceValue(counter);
			// Rescales the thresholds when the bonus state changes: every condition is multiplied
			// by 0.5 when the counter goes from 0 to positive, and by 2 when it drops back to 0.
			// With a sell amount of 10, the threshold goes 10, then 5 when a building appears,
			// then 10 again when it is gone. An unchanged state only refreshes the flag.
			myBonusBuildingCountRule.delegateCalcFunction = () => 
			{
				int value = TypeConvert.asInt(counter.getValue());
				float changeCoeff;

				if(value > 0 && !thereIsBonusBuilding)
				{
					changeCoeff = 0.5f;
				}
				else if(value == 0 && thereIsBonusBuilding)
				{
					changeCoeff = 2;
				}
				else //buildings count > 0 and bonus is already applied
				{
					thereIsBonusBuilding = value > 0;
					return 0;
				}
				
				thereIsBonusBuilding = value > 0;
				
				var conditions = myAndCondition.getConditions();
				for (int i = 0; i < conditions.Count; i++) 
				{
					MoreOrEqualCalcCondition condition = (MoreOrEqualCalcCondition)conditions[i];
					condition.setValue((TypeConvert.asFloat(condition.getValue())*changeCoeff));
				}
				
				updateAvailability();
				
				return 0;
			};
			
			//MoreOrEqual condition
			myCanExchangeRule.addSourceValue(mySellVar);
			// The initial threshold already includes the bonus, matching the halving the rule
			// above applies on later changes.
			myAndCondition .addCondition(new MoreOrEqualCalcCondition(Core.logicManager,
				mySellVar, mySellAmount * (thereIsBonusBuilding ? 0.5f : 1f)));
			
			// Any change to the sold variable re-runs the availability check.
			myCanExchangeRule.delegateCalcFunction = updateAvailability;

			// Every exchanger registers this listener, so each one clears the shared job and
			// re-checks its own availability when any delivery lands. The action event and sound
			// depend on the delivering exchanger's name prefix.
			Core.eventRouter.registerListener<ExchangerResourceDeliveredEvent>((evt) => 
				{
					myDeliveryJob = null;
					updateAvailability();

					if(evt.myExchanger.getName().StartsWith("tools "))
					{
						Core.eventRouter.fireEvent(new ActionEvent("resourceDelivered:tools"));
						Core.audioManager.playSound("tools_delivered", false, 8);
					}
					else if(evt.myExchanger.getName().StartsWith("workers "))
					{
						Core.eventRouter.fireEvent(new ActionEvent("resourceDelivered:workers"));
						Core.audioManager.playSound("workers_delivered", false, 8);
					}
				});

			Core.eventRouter.registerListener<LevelUnLoadedEvent>(handleLevelUnLoadedEvent, true);
		}

		public static bool isDeliveryInProgress()
		{
			return myDeliveryJob != null;
		}

		/// <summary>
		/// Cancels a pending delivery job and clears the shared reference, so no exchanger stays
		/// blocked once the level is gone.
		/// </summary>
		public void handleLevelUnLoadedEvent(LevelUnLoadedEvent evt)
		{
			if(myDeliveryJob != null)
			{
				Core.gameplayProcessor.cancelJob(myDeliveryJob);
			}

			myDeliveryJob = null;
		}

		/// <summary>
		/// Available means three things hold: no delivery is pending, exchangers are unlocked at
		/// the current level, and the sell condition is met. An event fires only when the result
		/// differs from checkCanExchange, or every time when bForce is true.
		/// </summary>
		public void _updateAvailability(bool bForce = false)
		{
			if(myDeliveryJob == null && LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.ExchangersAvailableFromLevel) && myAndCondition.check())
			{
				if(bForce || checkCanExchange != 0)
				{
					Core.eventRouter.fireEvent(new ExchangerAvailabilityEvent(this, true));
					checkCanExchange = 0;
				}
			}
			else
			{
				if(bForce || checkCanExchange != 1)
				{
					Core.eventRouter.fireEvent(new ExchangerAvailabilityEvent(this, false));
					checkCanExchange = 1;
				}
			}
		}

		/// <summary>
		/// Returns a constant 0 so it can serve as a calc rule delegate.
		/// </summary>
		private IComparable updateAvailability()
		{
			_updateAvailability(false);
			return 0;
		}
		
		/**
		 * check if we can exchange the resource
		 */
		public bool check()
		{
			return myAndCondition.check();
		}
		
		/// <summary>
		/// The base time is scaled to 0, giving instant delivery, for tools when a stable exists
		/// and for workers when a council exists. If science item 3 is explored, the result is also
		/// multiplied by the "science.delivery.tools.multiplier" value. For example, 6000 ms with
		/// no stable and a multiplier of 0.5 gives 3000.
		/// </summary>
		public int getDeliveryTimeInMilliSeconds()
		{
			float coeff = 1f;


			if(myBuyResourceName == "tools")
			{
				coeff = CityBuilderHelper.isThereStable() ? 0f : 1f;
			}
			else if(myBuyResourceName == "workers")
			{
				coeff = CityBuilderHelper.isThereCouncil() ? 0f : 1f;
			}

			coeff *= CityBuilderHelper.isScienceItemExplored(3) ? TypeConvert.asFloat(Core.logicManager.getVariable("science.delivery.tools.multiplier").getValue()) : 1f;
			
			return (int)(myDeliveryTime * coeff);
		}

		/**
		 * 1. test the conditions 
		 * 2. if resources are ennough trying to make a trare 
		 * 3. return true in case of success crafting
		 */
		public bool process()
		{
			// Only the sell condition is tested here; the pending-delivery test lives in
			// _updateAvailability.
			if(check())
			{
				// The spent amount includes the bonus-building halving, taken from the buildings
				// present now rather than from the counter rule's flag.
				float sellAmount = getSellAmountToSpend();
				mySellVar.dec(sellAmount);

				// After the delay, the delivery adds the buy amount. For workers it also raises
				// the global, own and incremented worker counters by the same amount, then fires
				// the delivered event that clears the shared job.
				myDeliveryJob = Core.gameplayProcessor.queueJob(getDeliveryTimeInMilliSeconds(), () => 
				{
					float current = myBuyAmount;
					
					myBuyVar.inc(current);
					
					if(myBuyResourceName == "workers")
					{
						CalcVarBase workers = Core.logicManager.tryGetVariable("global.workers");
						workers.inc(current);

						CalcVarBase workersOwn = Core.logicManager.tryGetVariable("workers.own");
						workersOwn.inc(current);

						CalcVarBase workersIncremented = Core.logicManager.tryGetVariable("global.workers.incremented.counter");
						workersIncremented.inc(current);
					}

					Core.eventRouter.fireEvent(new ExchangerResourceDeliveredEvent(this));
				}, "Delivery " + myBuyResourceName);

				return true;
			}

			return false;
		}

		/**
		  * returns the coefficient which should be applied to current resource counters when bonus building is available
		  * for tools and workers only
		  */
		private float getBonusBuildingCoeff()
		{
			bool bonus = false;

			if(myBuyResourceName == "tools")
			{
				bonus = CityBuilderHelper.isThereQuarry();
			}
			else if(myBuyResourceName == "workers")
			{
				bonus = CityBuilderHelper.isThereWorkshop();
			}

			return bonus ? 0.5f : 1f;
		}
		
		public string getName()
		{
			return myName;
		}
		/**
		 * the resource name we want to sell
		 */
		public string getSellResourceName()
		{			
			return mySellResourceName;
		}
		
		/**
		 * the resource name we want to buy
		 */
		public string getBuyResourceName()
		{			
			return myBuyResourceName;
		}
		
		/**
		 * the amount of resource we can sell(recycle)
		 * affects bonus building state
		 */
		public float getSellAmountToSpend()
		{
			return mySellAmount * getBonusBuildingCoeff();
		}
		
		/**
		 * the amount of resource we can get after trare
		 */
		public float getBuyAmount()
		{
			return myBuyAmount;
		}
	}
}
