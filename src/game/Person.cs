/*
 * Base for animated characters. Each instance owns an entity-engine entity whose components hold
 * path, target, facing, orientation, grid cell, animation, islands and job data, plus a blackboard
 * that runs its behaviour tree. The constructor creates and wires every component. onCreated
 * attaches the face sprite and only then adds the entity to the engine. onResetEvent returns the
 * components to a parked, job-free state so a pooled object can be reused. Each frame,
 * updatePerson drives a fixed chain of shared static systems over this one entity, and tree
 * signals reach subclasses through onPlaceToWork.
 */
using UnityEngine;
using System.Collections.Generic;

using ni;
using ni.ee.components;
using ni.game.based;
using ni.ee;
using ni.ai.b3;
using ni.game.based.flash;
using game.ee;
using game.ee.systems;
using game.ee.components;
using game.ai;
using events;
using ni.game.logic;
using game.features;
using game.grid;
using helpers;
using ni.utils.debug.gizmos;
using ni.ai.steering;

namespace game
{
	public abstract class Person : SpriteObject
	{
		public Entity myEntity;
		
		public Blackboard myBlackboard;
		
		/// <summary>
		/// Id counter shared by all Person subclasses; it only ever increments once per
		/// construction, so ids follow creation order 0, 1, 2 and so on.
		/// </summary>
		static int INDEXES = 0;
		public int myId;
		
		//entity components
		public PathFollowerComponent myPathFollowerComponent;
		public TargetComponent myTargetComponent; 
		public FaceComponent myFaceComponent;
		public OrientationComponent myOrientationComponent;
		GridPositionComponent myGridPosition;
		
		//game robots components
		public Sources.game.ee.components.RenderersCacheComponent myRenderersCache;
		public AnimationComponent myAnimatioComponent;
		public TransformComponent myTransformComponent;
		public IslandsComponent myIslandsComponent;
		public JobComponent myJobComponent;
		
		//static Systems
		public static MoveByPathSystem myMoveSystem = new MoveByPathSystem();
		static GAFFaceUpdateSystem myGAFFaceUpdateSystem = new GAFFaceUpdateSystem();
		static ZOrderCorrectorSystem myZorderCorrector = new ZOrderCorrectorSystem();
		static EgyptAnimationSystem myAnimationSystem = new EgyptAnimationSystem();

		/// <summary>
		/// When false, updatePerson skips the z-order corrector, leaving sorting to whoever called
		/// setAutoCorrectZ.
		/// </summary>
		bool myAutoCorrectZ = true;
		
		public Person()
		{
			myEntity = Core.entityEngine.createEntity();
			//GamePlay Components 

			myTransformComponent = myEntity.addComponentAndReturn<TransformComponent>(Core.entityEngine.createComponent<TransformComponent>());
			
			myTargetComponent = myEntity.addComponentAndReturn<TargetComponent>(Core.entityEngine.createComponent<TargetComponent>());

			myPathFollowerComponent = myEntity.addComponentAndReturn<PathFollowerComponent>(Core.entityEngine.createComponent<PathFollowerComponent>());

			myFaceComponent = myEntity.addComponentAndReturn<FaceComponent>(Core.entityEngine.createComponent<FaceComponent>());

			myOrientationComponent = myEntity.addComponentAndReturn<OrientationComponent>(Core.entityEngine.createComponent<OrientationComponent>());

			myGridPosition = myEntity.addComponentAndReturn<GridPositionComponent>(Core.entityEngine.createComponent<GridPositionComponent>());


			
			myRenderersCache = myEntity.addComponentAndReturn<Sources.game.ee.components.RenderersCacheComponent>(Core.entityEngine.createComponent<Sources.game.ee.components.RenderersCacheComponent>());
			
			myAnimatioComponent = myEntity.addComponentAndReturn<AnimationComponent>(Core.entityEngine.createComponent<AnimationComponent>());

			myIslandsComponent = myEntity.addComponentAndReturn<IslandsComponent>(Core.entityEngine.createComponent<IslandsComponent>());

			myJobComponent = myEntity.addComponentAndReturn<JobComponent>(Core.entityEngine.createComponent<JobComponent>());

			// The BrainComponent below is pointed at this blackboard, so the entity carries its
			// own behaviour state.
			myBlackboard = new Blackboard(myEntity, null);
			
			BrainComponent brain = myEntity.addComponentAndReturn<BrainComponent>(Core.entityEngine.createComponent<BrainComponent>());
			brain.myBrain = myBlackboard;
			
			myEntity.addComponentAndReturn<EnjoyComponent>(Core.entityEngine.createComponent<EnjoyComponent>());
			
			RoleComponent role = myEntity.addComponentAndReturn<RoleComponent>(Core.entityEngine.createComponent<RoleComponent>());
			// The role is the full runtime type name, such as game.Worker, so each subclass gets a
			// distinct role with no extra setup.
			role.myRole = GetType().ToString();


			reset();
			registerForUpdates();
			//special onsignal function for reducing complexity
			myBlackboard.setSignalDelegate(onSignalDelegate);
			// The id is taken after reset() and registerForUpdates(); the third person created
			// gets id 2 and a name like "Character: game.Worker/2".
			myId = INDEXES;
			NameComponent nameComponent = myEntity.addComponentAndReturn<NameComponent>(Core.entityEngine.createComponent<NameComponent>());
			nameComponent.myName = "Character: " + GetType().ToString() + "/" + myId;
			INDEXES++;
		}
		
		protected virtual void onPlaceToWork()
		{
			
		}
		
		/// <summary>
		/// Every signal is logged, and only "atPlaceToWork" also triggers the onPlaceToWork hook.
		/// </summary>
		private void onSignalDelegate(string signal)
		{
			reportState(signal);
			
			if (signal == "atPlaceToWork")
			{
				onPlaceToWork();
			}
		}
		
		public void reportState(string message)
		{
			Debug.Log("Character: " + GetType().ToString() + "/" + myId + " : " + message);
		}
		
		public void setRootTask(Node behaviour)
		{
			myBlackboard.setRootTask(behaviour);
		}
		
		public void setAnimation(string animation)
		{
			myAnimatioComponent.mySetAnimation = animation;
		}
		
		/// <summary>
		/// Brings a pooled person back to a parked, idle state. Orientation, animation and
		/// blackboard are reset, the face is marked parked, the job command is cleared, and the
		/// path becomes an empty checkpoint list starting at index 0. Subclasses call this first
		/// and then set their root task.
		/// </summary>
		protected override void onResetEvent()
		{
			//GamePlay Components
			myOrientationComponent.reset();
			myAnimatioComponent.reset();
			
			myBlackboard.reset();

			myFaceComponent.myIsParked = true;
			
			myPathFollowerComponent.setMovingDelay(0);
			myJobComponent.myCommand = null;
			myPathFollowerComponent.myCheckpoints = new List<EgyptPathNode>();
			myPathFollowerComponent.myCurrentCheckpoint = 0;
		}
		
		public void place(Vector3 position)
		{
			transform.position = new Vector3(position.x, position.y, position.z);
		}
		
		/// <summary>
		/// Counterpart of the parked state: clears the parked flag, moves to the position and shows
		/// the face. It also snaps the grid cell to the nearest cell that WorkerBaseFeature finds
		/// for the position's x and y.
		/// </summary>
		public virtual void unParking(Vector3 position)
		{
			reportState("unParking");

			myFaceComponent.myIsParked = false;
			place(position);

			
			myFaceComponent.myFace.setActive(true);
			myGridPosition.myCurrentCell = WorkerBaseFeature.getClosestCell(new Vector2(position.x, position.y));
			_setSortingOrderWithCaching(-31000);
		}
		
		/// <summary>
		/// Draws a small red cube at each path checkpoint and a green arrow from the current
		/// position toward the target component's point.
		/// </summary>
		public void drawGizmos()
		{
			Gizmos.color = new Color(1,0,0, 0.5f);
			
			for (int i=0; i<myPathFollowerComponent.myCheckpoints.Count; i++)
			{
				EgyptPathNode next = myPathFollowerComponent.myCheckpoints[i];
				Gizmos.DrawCube((Vector3)next.myPoint, new Vector3(0.05f, 0.05f, 0.05f));
			}

			TransformComponent t = myEntity.getComponent<TransformComponent>(TransformComponent.index);

			Vector3 vector = myTargetComponent.myTarget - t.myTransform.position;
			GizmosArrow.forGizmo(t.myTransform.position, vector, Color.green);
		}
		
		void OnDrawGizmosSelected()
		{
			drawGizmos();

			Gizmos.color = new Color(1,0,0, 0.5f);
			GridObject gridObject = WorkerBaseFeature.getGridObject();
			
			// The grid element is looked up by the stored cell index, so that index must be valid
			// for the current grid. A cyan arrow then shows the offset from the person to that
			// cell's centre.
			Vector3 gridCenter = gridObject.myElements[myGridPosition.myCurrentCell].transform.position;
			
			Gizmos.DrawCube(gridCenter, new Vector3(0.05f, 0.05f, 0.05f));

			Vector3 vector = gridCenter - transform.position;
			GizmosArrow.forGizmo(transform.position, vector, Color.cyan);
		}
		
		
		/// <summary>
		/// Subclasses must create myFace before calling this, because it is parented under a new
		/// face holder, offset locally and hidden until unParking shows it. The entity joins the
		/// engine only at the end, once the transform component points at this object's transform.
		/// </summary>
		protected override void onCreated ()
		{
			base.onCreated();
			
			myTransformComponent.myTransform = transform;

			myFaceComponent.myFaceHolder = BaseObject.createObject<BaseObject>();
			addChild(myFaceComponent.myFaceHolder);
			myFaceComponent.myFaceHolder.addChild(myFaceComponent.myFace);

			myFaceComponent.myFace.transform.localPosition = new Vector3(-0.38f, 0.59f, 0f);
			myFaceComponent.myFace.setActive(false);
			myFaceComponent.myPerson = this;
			
			Core.entityEngine.addEntity(myEntity);
		}


		/// <summary>
		/// Only reports: deactivating a person that still holds a job command is logged as an
		/// error, and nothing else changes.
		/// </summary>
		protected override void onSetActive(bool isActive)
		{
			if (!isActive && myJobComponent.myCommand != null)
			{
				Debug.LogError("BUG: set as inactive with job");
			}
		}
		
		
		/// <summary>
		/// The real orientation is computed from the vector between the person and the point, then
		/// converted by the component. setOrientation instead writes a requested orientation
		/// directly.
		/// </summary>
		public void lookAt(Vector3 point)
		{
			calculateOrientation(point);
			myOrientationComponent.convertOrientation();
		}
		
		
		void calculateOrientation(Vector3 point)
		{
			Vector3 vector = point - transform.position;
			myOrientationComponent.myRealOrientation = SteeringVelocityUtils.vectorToOrientation(vector);
		}
		
		public void setOrientation(int orientation)
		{
			myOrientationComponent.mySetOrientation = orientation;
		}
		
		
		/// <summary>
		/// Returns this object to the shared pool; Worker overrides this to add to the workers
		/// counter first.
		/// </summary>
		public virtual void onBaseReturn()
		{
			Core.objectsPool.dispose(this);
		}
		
		protected override void onUpdateEvent ()
		{
			base.onUpdateEvent ();
			
			// Per-frame work runs only while the object is alive and active through its hierarchy,
			// so dead or inactive persons skip every system.
			if (isAlive()&& isActiveDeeply())
			{
				updatePerson();
			}
		}

		protected virtual void updateFace()
		{
		}

		public void setAutoCorrectZ(bool autoCorrectZ)
		{
			myAutoCorrectZ = autoCorrectZ;
		}
		
		/// <summary>
		/// Runs the subclass face hook, then the shared systems in a fixed order on this entity:
		/// movement, face update, optional z-order correction, then animation.
		/// </summary>
		protected void updatePerson()
		{
			//System
			updateFace();
			myMoveSystem._processEntity(myEntity);
			
			myGAFFaceUpdateSystem._processEntity(myEntity);

			if (myAutoCorrectZ)
			{
				myZorderCorrector._processEntity(myEntity);
			}
			
			myAnimationSystem._processEntity(myEntity);

			// The moving flag is cleared after the animation system, so it stays set only within
			// the frame in which something set it.
			myPathFollowerComponent.myMoving = false;
		}

		/// <summary>
		/// Default destination for a job; Security overrides this to use a bandit's security place
		/// instead.
		/// </summary>
		public virtual EgyptPathNode getJobPoint(WorkersJobEvent job)
		{
			return job.lockBuildingRoadCell();
		}
	}
}
