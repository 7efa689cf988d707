/*
 * Exercises the pooled entity engine through a recording iterating system whose group holds
 * entities with both NameComponent and PositionComponent. Entities are built from pooled
 * components, added to the engine, and the system's entity list is checked as components are added
 * and removed. engine.update calls each system's update, which logs the system's tag and then
 * processes its entities. The second test checks that systems run in priority order and that a
 * system set not to process is skipped.
 */
using System.Collections.Generic;
using ni.ee;
using ni.ee.components;
using ni.ee.systems;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The entity engine as the game uses it: a PooledEntityEngine, entities and components taken
	/// from it, iterating systems over groups (as BrainSystem over BrainComponent).
	/// </summary>
	public class EntityEngineTests
	{
		/// <summary>
		/// Keeps every entity it processes and appends its tag to a log that may be shared by
		/// several systems, so a test can check both what one system saw and the order in which all
		/// of them ran.
		/// </summary>
		private class RecordingSystem : IteratingSystem
		{
			public readonly List<Entity> processed = new List<Entity>();
			private readonly List<string> myLog;
			private readonly string myTag;

			/// <summary>
			/// When set, each processed entity loses its PositionComponent, which checks that the
			/// group change is deferred until the system has finished.
			/// </summary>
			public bool removePositionWhileProcessing;

			/// <summary>
			/// The group instance does not depend on the order of the component types, as the first
			/// test asserts.
			/// </summary>
			public RecordingSystem(string tag, int priority, List<string> log)
				: base(Group.all(typeof(NameComponent), typeof(PositionComponent)).get(), priority)
			{
				myTag = tag;
				myLog = log;
			}

			/// <summary>
			/// The tag is logged before base.update, so the log records each call from the engine
			/// even when the group is empty.
			/// </summary>
			public override void update(float deltaTime)
			{
				myLog.Add(myTag);
				base.update(deltaTime);
			}

			protected override void processEntity(Entity entity, float deltaTime)
			{
				processed.Add(entity);
				if (removePositionWhileProcessing)
				{
					entity.removeComponent(typeof(PositionComponent));
					// The change waits until this system is done, so its list stays as it was.
					Assert.Equal(1, getEntities().size());
				}
			}
		}

		/// <summary>
		/// The entity is not added to the engine; the caller does that. Without a position it
		/// carries only NameComponent and stays outside the recording system's group.
		/// </summary>
		private static Entity createEntity(PooledEntityEngine engine, bool withPosition)
		{
			Entity entity = engine.createEntity();
			entity.addComponent(engine.createComponent<NameComponent>());
			if (withPosition)
			{
				entity.addComponent(engine.createComponent<PositionComponent>());
			}
			return entity;
		}

		[Fact]
		public void EntityJoinsAndLeavesGroupAsItsComponentsChange()
		{
			PooledEntityEngine engine = new PooledEntityEngine(4, 4);
			RecordingSystem system = new RecordingSystem("s", 0, new List<string>());
			engine.addSystem(system);

			Assert.Same(Group.all(typeof(NameComponent), typeof(PositionComponent)).get(),
				Group.all(typeof(PositionComponent), typeof(NameComponent)).get());

			Entity complete = createEntity(engine, true);
			Entity partial = createEntity(engine, false);
			engine.addEntity(complete);
			engine.addEntity(partial);
			// getData returns the backing array, which can be longer than the list, so it is cut
			// to size before comparing.
			Assert.Equal(new[] { complete }, system.getEntities().getData()[..system.getEntities().size()]);

			// Adding the missing component to an entity already in the engine puts it in the group
			// at once, with no update in between.
			partial.addComponent(engine.createComponent<PositionComponent>());
			Assert.Equal(2, system.getEntities().size());

			complete.removeComponent(typeof(PositionComponent));
			Assert.Equal(new[] { partial }, system.getEntities().getData()[..system.getEntities().size()]);

			engine.update(0.1f);
			Assert.Equal(new[] { partial }, system.processed);

			// Removed during the update: the entity is still processed this time, and gone after.
			system.removePositionWhileProcessing = true;
			engine.update(0.1f);
			Assert.Equal(0, system.getEntities().size());
			Assert.False(partial.hasComponent(typeof(PositionComponent)));
		}

		[Fact]
		public void SystemsRunByPriorityAndOnlyWhileProcessing()
		{
			PooledEntityEngine engine = new PooledEntityEngine(4, 4);
			List<string> log = new List<string>();
			RecordingSystem late = new RecordingSystem("late", 5, log);
			RecordingSystem early = new RecordingSystem("early", -1, log);
			RecordingSystem middle = new RecordingSystem("middle", 0, log);
			// Systems are added as 5, -1, 0 but run as -1, 0, 5, so the lowest priority value goes
			// first whatever the order of adding.
			engine.addSystem(late);
			engine.addSystem(early);
			engine.addSystem(middle);

			Entity entity = createEntity(engine, true);
			engine.addEntity(entity);

			engine.update(0.1f);
			Assert.Equal(new[] { "early", "middle", "late" }, log);

			log.Clear();
			// The engine no longer calls the system's update: its tag is missing from the log, and
			// processed keeps only the entity from the first update.
			middle.setProcessing(false);
			Assert.False(middle.checkProcessing());
			engine.update(0.1f);
			Assert.Equal(new[] { "early", "late" }, log);
			Assert.Single(middle.processed);
		}
	}
}
