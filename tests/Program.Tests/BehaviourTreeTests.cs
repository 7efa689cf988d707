using System;
using System.Collections.Generic;
using ni.ai.b3;
using ni.ai.b3.nodes;
using ni.ai.steering;
using ni.ai.steering.velocity;
using ni.ee;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The behaviour trees of src/game/ai: shared trees run from the root on every think, with one
	/// blackboard per actor; and the wander controller that fish use to find water to swim to.
	/// </summary>
	public class BehaviourTreeTests
	{
		/// <summary>
		/// A leaf that returns a fixed result and counts its runs.
		/// </summary>
		private class Fixed : Node
		{
			private readonly NodeResult myResult;
			public int runs;

			public Fixed(NodeResult result) : base("Fixed")
			{
				myResult = result;
			}

			public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
			{
				runs++;
				return myResult;
			}
		}

		private const NodeResult S = NodeResult.Success;
		private const NodeResult F = NodeResult.Failure;
		private const NodeResult R = NodeResult.Running;

		public static IEnumerable<object[]> Composites()
		{
			// kind, results of the children, expected result, how many children ran
			yield return new object[] { "sequence", new[] { S, S, S }, S, 3 };
			yield return new object[] { "sequence", new[] { S, F, S }, F, 2 };
			yield return new object[] { "selector", new[] { F, F }, F, 2 };
			yield return new object[] { "selector", new[] { F, S, F }, S, 2 };
			yield return new object[] { "negation", new[] { S }, F, 1 };
			yield return new object[] { "negation", new[] { F }, S, 1 };
			yield return new object[] { "negation", new[] { R }, R, 1 };
			// IfThenElse: condition, then, otherwise, while running; the branch taken gives the result.
			yield return new object[] { "ifThenElse", new[] { S, F, S, S }, F, 2 };
			yield return new object[] { "ifThenElse", new[] { F, S, F, S }, F, 2 };
			yield return new object[] { "ifThenElse", new[] { R, F, F, S }, S, 2 };
		}

		[Theory]
		[MemberData(nameof(Composites))]
		public void CompositeReturnsWhatItsChildrenMakeIt(string kind, NodeResult[] childResults, NodeResult expected, int childrenRun)
		{
			Fixed[] children = Array.ConvertAll(childResults, result => new Fixed(result));
			Node node;
			switch (kind)
			{
				case "sequence": node = new Sequence(kind, children); break;
				case "selector": node = new Selector(kind, children); break;
				case "negation": node = new NegationDecorator(children[0]); break;
				default: node = new IfThenElse(children[0], children[1], children[2], children[3]); break;
			}

			Assert.Equal(expected, node.tick(new Entity(), new Blackboard(new Entity(), null)));
			Assert.Equal(childrenRun, Array.FindAll(children, child => child.runs > 0).Length);
		}

		[Fact]
		public void ActorsShareTreesAndSwitchThemBySignalAndSetB3()
		{
			// As the "winning" tree: once the condition holds, signal the actor and go idle.
			Fixed idle = new Fixed(R);
			AIEngine.addBTree("testIdle", idle);
			Node winning = new Sequence("testWinning", new IfBoolVar("arrived"), new SignalActor("atPlace"), new SetB3(AIEngine.myLookupTable, "testIdle"));
			AIEngine.addBTree("testWinning", winning);

			List<string> signals = new List<string>();
			Blackboard first = new Blackboard(new Entity(), null);
			Blackboard second = new Blackboard(new Entity(), null);
			first.setSignalDelegate(signals.Add);
			second.setSignalDelegate(signal => signals.Add("second " + signal));
			first.setRootTask(AIEngine.getBTree("testWinning"));
			second.setRootTask(AIEngine.getBTree("testWinning"));

			first.think();
			second.think();
			Assert.Empty(signals);

			first.setBoolVar("arrived", true);
			first.think();
			second.think();
			Assert.Equal(new[] { "atPlace" }, signals);
			Assert.Equal(0, idle.runs);

			first.think();
			Assert.Equal(1, idle.runs);
			Assert.Single(signals);
		}

		[Fact]
		public void WanderControllerMovesUnitWithinBounds()
		{
			// As a fish: wander targets outside the playfield are dropped, the others are swum to.
			WanderController wander = new WanderController(1, 0.3f, 1.3f, 0);
			Vector3 position = new Vector3(0, 0, 0);
			float orientation = 0;
			float travelled = 0;

			for (int i = 0; i < 500; i++)
			{
				Vector3 target = wander.calculate(position, orientation);
				// The target lies on the wander circle of radius 1, 0.3 ahead of the unit.
				Vector3 center = position + new Vector3(MathF.Cos(orientation), MathF.Sin(orientation), 0) * 0.3f;
				Assert.Equal(1f, (target - center).magnitude, 3);

				if (target.x < -10 || target.x > 10 || target.y < -5.4f || target.y > 5.4f)
				{
					continue;
				}
				travelled += (target - position).magnitude;
				orientation = SteeringVelocityUtils.vectorToOrientation(target - position);
				position = target;
			}
			Assert.True(travelled > 3, "travelled " + travelled);
		}
	}
}
