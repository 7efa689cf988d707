/*
 * Holds three labor exchanges: a general one, one for bandits and one for security. tick advances
 * all three in that fixed order, and whoever drives the game loop calls it.
 */
using UnityEngine;

using ni;
using ni.utils;
using ni.game.based;
using ni.core;
using ni.exceptions;
using ni.utils.math;
using ni.ui;
using ni.serialization;
using ni.events;
using ni.utils.debug;
using ni.@async;
using ni.ai.b3;
using game;
using game.grid;
using game.features;

namespace egypt
{
	public static class EgyptCore
	{
		
		public static readonly LaborExchange laborExchange = new LaborExchange();
		public static readonly LaborExchange banditsLaborExchange = new LaborExchange();
		public static readonly LaborExchange securityLaborExchange = new LaborExchange();
		
		public static void tick()
		{
			laborExchange.tick();
			banditsLaborExchange.tick();
			securityLaborExchange.tick();
		}
	}
}
