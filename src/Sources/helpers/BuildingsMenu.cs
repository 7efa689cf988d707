/*
 * Declares a class holding private references of trigger, action, worker-job and place-choice
 * event types, which its empty constructor leaves null.
 */
using ni.game.logic;
using ni.game.gameresources.events;
using UnityEngine;

namespace Sources.helpers
{
	public class BuildingsMenu
	{
		private TriggerCompletedEvent triggers;
		private ActionEvent actions;
		private events.WorkersJobEvent wje;
		private events.ChoosePlaceToBuildCommand cptbc;

		public BuildingsMenu()
		{
		}
	}
}
