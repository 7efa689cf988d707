/*
 * Keeps each moving entity's draw order and facing up to date. It first refreshes the entity's
 * grid cell from its position and gets a base z index from the level. It then offsets that index
 * by the cell type, by whether the building there faces the road, and by orientation. The chosen
 * order is written to every cached child renderer. Finally the entity's orientation is recomputed
 * toward its target.
 */
using System;
using ni.ai.steering;
using ni.ee.systems;
using ni.ee;
using ni.ee.components;
using game.ee.components;
using ni.game.based;
using game.grid;
using game.features;
using UnityEngine;
using game.ee.systems;
using Sources.game.ee.components;

namespace game.ee.systems
{
    public class ZOrderCorrectorSystem : IteratingSystem
    {
        /// <summary>
        /// Half of the smallest worker target distance; within it of the target, the current
        /// orientation is kept.
        /// </summary>
        public static float myDistance = EgyptSourcesConstants.WorkerTargetSmallestDistance / 2.0f;

        public ZOrderCorrectorSystem() : base( Group.all( new Type[] {
                                                    typeof( TransformComponent ),
                                                    typeof( TargetComponent ),
                                                    typeof( PathFollowerComponent )
                                                    }).get() )
        {
        }

        override protected void processEntity( Entity entity, float deltaTime )
        {
            PathFollowerComponent pfc = entity.getComponent<PathFollowerComponent>( PathFollowerComponent.index );

            if ( ! pfc.myMoving )
                return;

            TransformComponent tc = entity.getComponent<TransformComponent>( TransformComponent.index );
            GridPositionComponent gpc = entity.getComponent<GridPositionComponent>( GridPositionComponent.index );
            OrientationComponent oc = entity.getComponent<OrientationComponent>( OrientationComponent.index );
            RenderersCacheComponent rcc = entity.getComponent<RenderersCacheComponent>( RenderersCacheComponent.index );
            TargetComponent tarc = entity.getComponent<TargetComponent>( TargetComponent.index );

            // The previous cell is passed in with the position, so the search starts from the
            // entity's last known cell; -1 means no cell was found.
            gpc.myCurrentCell = WorkerBaseFeature.getClosestCellForNeighbors( gpc.myCurrentCell, tc.myTransform.position );

            // Every sorting order below is this base index plus an offset chosen by the branches
            // that follow.
            int zIndex = LevelManager.fixZOrderOnGridlayer( tc.myTransform );

            if ( gpc.myCurrentCell != -1 )
            {
                GridObject go = WorkerBaseFeature.getGridObject();

                int cellType = go.myGridData.myCells[ gpc.myCurrentCell ];

                // Only road cells of these two types that also hold a grid element use the small
                // offsets; every other case falls through to the default at the end.
                if ( ( cellType == GridObject.CELL_ROAD_2 ) || ( cellType == GridObject.CELL_ROAD_EXPENSIVE ) )
                {
                    IGridHover building = go.myElementsOnGrid[ gpc.myCurrentCell ];
                    if ( building != null )
                    {
                        BuildingObject bldgObj = building as BuildingObject;
                        // On a road cell the building faces, the order becomes base +4 for
                        // orientations 1 and 7 and +3 otherwise; on other road cells it is base +0
                        // or base -1.
                        if ( bldgObj.isFaceRoad( gpc.myCurrentCell ) )
                        {
                            if (( oc.myOrientation == 1 ) || ( oc.myOrientation == 7 ))
                            {
                                setSortingOrder( rcc, tc.myTransform, zIndex + 4 );
                            }
                            else
                            {
                                setSortingOrder( rcc, tc.myTransform, zIndex + 3 );
                            }
                        }
                        else
                        {
                            if (( oc.myOrientation == 1 ) || ( oc.myOrientation == 7 ))
                            {
                                setSortingOrder( rcc, tc.myTransform, zIndex );
                            }
                            else
                            {
                                setSortingOrder( rcc, tc.myTransform, zIndex - 1 );
                            }
                        }
                        _calculateOrientation( tarc, tc, oc );
                        // The return skips the default ordering below, so the orientation step
                        // runs exactly once on this path.
                        return;
                    }
                }
            }
            // Default case: with base 50, orientation 7 gives 70 and any other orientation gives
            // 50.
            if (( oc.myOrientation == 1 ) || ( oc.myOrientation == 7 ))
            {
                setSortingOrder( rcc, tc.myTransform, zIndex + 20 );
            }
            else
            {
                setSortingOrder( rcc, tc.myTransform, zIndex );
            }
            _calculateOrientation( tarc, tc, oc );
        }

        /// <summary>
        /// Always refreshes myRealOrientation. Within myDistance of the target, mySetOrientation is
        /// pinned to the current orientation, so the facing does not flicker near arrival. Farther
        /// away, convertOrientation derives it.
        /// </summary>
        private void _calculateOrientation( TargetComponent target, TransformComponent tc, OrientationComponent orientation )
        {
            Vector2 dif = new Vector2( target.myTarget.x - tc.myTransform.position.x, target.myTarget.y - tc.myTransform.position.y );
            calculateOrientation( target.myTarget, tc, orientation );

            if ( dif.magnitude < myDistance )
            {
                orientation.mySetOrientation = orientation.myOrientation;
            }
            else
            {
                orientation.convertOrientation();
            }

        }

        /// <summary>
        /// Public and static, so other code can set myRealOrientation from any point; the vector
        /// includes the z difference.
        /// </summary>
        public static void calculateOrientation( Vector3 point, TransformComponent tc, OrientationComponent orientation )
        {
            Vector3 vec = point - tc.myTransform.position;
            orientation.myRealOrientation = ni.ai.steering.SteeringVelocityUtils.vectorToOrientation( vec );
        }

        private void setSortingOrder( RenderersCacheComponent renderersCache, Transform tr, int sortingOrder )
        {
            Renderer[] renderers = renderersCache.myRenderers;

            // The child renderers are looked up once and cached; when none are found nothing is
            // cached, and the search repeats on the next call.
            if ( renderers == null )
            {
                renderers = tr.GetComponentsInChildren<Renderer>();
                if ( renderers.Length > 0 )
                {
                    renderersCache.myRenderers = renderers;
                }
                else
                {
                    return;
                }
            }

            for ( int j = 0; j < renderers.Length; ++ j )
            {
                Renderer currentRenderer = renderers[ j ];

                // An exception from one renderer is logged as a warning, and the loop still
                // updates the remaining renderers.
                try
                {
                    currentRenderer.sortingOrder = sortingOrder;
                }
                catch ( Exception e )
                {
                    Debug.LogWarning( "Warning, ZOrderCorrectorSystem.setSortingOrder: " + e.Message );
                }
            }
        }

        public void _processEntity( Entity entity )
        {
            processEntity( entity, 0.0f );
        }
    }
}
