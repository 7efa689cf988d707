/*
 * Draws the building-placement hover over the level grid by rewriting the grid mesh's UVs against
 * a hover texture that holds four frames. Each cell is one quad with four UVs. On each update the
 * pointer is raycast onto the grid collider and the hit triangle is turned into a cell. The hover
 * footprint around that cell is painted with frames that show whether the cells the acceptance
 * grid requires are free, and the acceptance result and footprint centre are stored on the
 * GridObject. The same pass tracks which grid element is under the pointer and fires enter and
 * leave events. Click and ChangeHoverCommand events, subscribed in onCreated, dismiss a one-off
 * preview, forward clicks to elements and resize the footprint.
 */
using ni.core;
using ni.events;
using ni.game.based;
using ni;
using ni.resources;
using ni.ui;
using UnityEngine;
using game.grid;

namespace game {
	public class EgyptLevel: EgyptLevelBase
	{
		/// <summary>
		/// Used as both the tile width and the tile height when the base grid is built.
		/// </summary>
		public static float tileSize = 0.2275f; 
		/// <summary>
		/// Width of one frame in the hover texture: the four frames lie side by side across U, and
		/// frame n starts at U = 0.25 * n.
		/// </summary>
		private static float uvPart = 0.25f;
		/// <summary>
		/// These four corners map a quad inside frame 0, inset by 0.01 from its edges, in the order
		/// bottom-left, bottom-right, top-right, top-left, the same order setUV writes.
		/// </summary>
		private Vector2 myTransparent0 =  new Vector2( 0.01f , 0.01f  );
		private Vector2 myTransparent1 =  new Vector2( uvPart - 0.01f , 0.01f );
		private Vector2 myTransparent2 =   new Vector2(uvPart - 0.01f, 0.99f);
		private Vector2 myTransparent3 =   new Vector2( 0.01f, 0.99f );
		private Mesh myMesh;
		/// <summary>
		/// Working copy of the mesh UVs, four per cell; edits reach the mesh only when the array is
		/// assigned back to myMesh.uv.
		/// </summary>
		private Vector2[] myUV;
		private GridObject myGridObject;
		private bool myNeedUpdate;
		/// <summary>
		/// flashGrid asks for a single redraw of the preview footprint, and flashGridOn remembers
		/// that myJustShowHover was already on, so the redraw happens once per rising edge.
		/// </summary>
		private bool flashGrid;
		private bool flashGridOn;
		

		public EgyptLevel(): base(0, tileSize, tileSize, 0)
		{
			Debug.LogError("EgyptLevel");
		}

		private void setAllTransparent()
		{
			for (int i = 0; i < myUV.Length; i = i + 4)
			{
				myUV[i] = myTransparent0;
				myUV[i + 1] = myTransparent1;
				myUV[i + 2] = myTransparent2;
				myUV[i + 3] = myTransparent3;
			}
			// Mesh.uv takes a copy, so the array has to be assigned back for the change to show.
			myMesh.uv = myUV;
		}

		private void setTransparent(int i)
		{
			// Converts the cell index to its first UV index, so cell 5 uses UVs 20 to 23; cells
			// out of range, including negative ones from a footprint past the grid edge, are
			// ignored.
			i = i << 2;
			if (i < 0 || i >= myUV.Length)
				return;
			myUV[i] = myTransparent0;
			myUV[i + 1] = myTransparent1;
			myUV[i + 2] = myTransparent2;
			myUV[i + 3] = myTransparent3;
			// Only marks the change; the caller writes myUV to the mesh.
			myNeedUpdate = true;
		}

		private void setUV(int i, int fameIndex)
		{
			i = i << 2;
			if (i < 0 || i >= myUV.Length)
				return;
			float up0 = uvPart * fameIndex + 0.01f; // 1 => 0.25.  2 => 0.5
			// The frame is inset by 0.01 on both sides, so frame 2 gives U from 0.51 to 0.74,
			// while V spans the full 0 to 1.
			float up1 = uvPart-0.02f + up0;
			myUV[i] = new Vector2(up0, 0);
			myUV[i + 1] = new Vector2(up1, 0);
			myUV[i + 2] = new Vector2(up1, 1);
			myUV[i + 3] = new Vector2(up0, 1);
			myNeedUpdate = true;
		}

		/// <summary>
		/// Cell hovered on the previous update, or -1 when none; the footprint is redrawn only when
		/// the pointer reaches a different cell.
		/// </summary>
		private int myLastSelected = -1;

	
		/// <summary>
		/// Repaints the previous footprint with frame 0, recomputed from myLastSelected and the
		/// current hover size; changeHoverCommand clears every cell before resizing, so the sizes
		/// still match what was drawn.
		/// </summary>
		private void clearPreviousHover()
		{
			// Anchor shift: the selected cell plus cover rows of size_x each, minus cover columns.
			// With size_x 10, cover 1 and selection 55, pos is 64.
			int pos = myLastSelected +
				 myGridObject.myGridData.size_x * myGridObject.myCoverGrid  - myGridObject.myCoverGrid;
			int size = myGridObject.myHoverX * myGridObject.myHoverY;
			for (int i = 0; i < size; i++)
			{
				// fy counts rows down from hoverY - 1 to 0 and fx counts columns, so footprint
				// cell i lands at pos - fy * size_x + fx; continuing the example with a 3 by 3
				// hover, i = 0 gives 44 and i = 8 gives 66, a block centred on 55.
				int fy = -i / myGridObject.myHoverX + myGridObject.myHoverY - 1;
				int fx = i % myGridObject.myHoverX;
				int index = pos - fy * myGridObject.myGridData.size_x + fx;
				setTransparent(index);
			}
		}

		protected override void onUpdateEvent()
		{
			// Reset here and set again at the end from toSelect, which stays -1 when the pointer
			// is not over the grid collider.
			myGridObject.currentSelectedCell = -1;
			RaycastHit hit = Core.windowManager.getTopCollision();
			int toSelect = -1;
			if (myGridObject.myCollider == hit.collider)
			{
				// Each cell quad is two triangles, so triangle 7 belongs to cell 3.
				toSelect = hit.triangleIndex >> 1;
			}

			// Edge detection on myJustShowHover: switching it on sets flashGrid for one redraw,
			// and switching it off re-arms the detection.
			if (!flashGridOn && myGridObject.myJustShowHover)
			{
				flashGridOn = true;
				flashGrid = true;
			}
			else if (flashGridOn && !myGridObject.myJustShowHover)
			{
				flashGridOn = false;
			}

			// Three modes follow: with hover off, every cell is cleared on each update; in preview
			// mode a fixed footprint is drawn once; otherwise the footprint follows the pointer
			// and is redrawn only when the cell changes.
			if (!myGridObject.myIsShowHover)
			{
				myLastSelected = -1;
				setAllTransparent();
			}
			else if (myGridObject.myJustShowHover)
			{
				if (flashGrid)
				{
					flashGrid = false;
					setAllTransparent();

					// Same footprint mapping as clearPreviousHover, anchored at the preview index
					// and drawn with frame 1 only.
					int startPos = myGridObject.myJustShowHoverIndex +
					 myGridObject.myGridData.size_x * myGridObject.myCoverGrid - myGridObject.myCoverGrid;
					int size = myGridObject.myHoverX * myGridObject.myHoverY;
					for (int i = 0; i < size; i++)
					{
						int fy = -i / myGridObject.myHoverX + myGridObject.myHoverY - 1;
						int fx = i % myGridObject.myHoverX;
						int index = startPos - fy * myGridObject.myGridData.size_x + fx;
						setUV(index, 1);

					}
					// Written here directly because this branch does not reach the myNeedUpdate
					// check below.
					myMesh.uv = myUV;
				}
			}
			else if (myLastSelected != toSelect)
			{
				if (myLastSelected != -1)
				{
					clearPreviousHover();
				}
				if (toSelect != -1)
				{
					int pos = toSelect +
					 myGridObject.myGridData.size_x * myGridObject.myCoverGrid - myGridObject.myCoverGrid;
					// Assumed accepted until a required cell turns out to be taken or off the
					// grid.
					myGridObject.myAccepted = true;
					int size = myGridObject.myHoverX * myGridObject.myHoverY;
					for (int i = 0; i < size; i++)
					{
						int fy = -i / myGridObject.myHoverX + myGridObject.myHoverY - 1;
						int fx = i % myGridObject.myHoverX;
						int index = pos - fy * myGridObject.myGridData.size_x + fx;
						// The acceptance grid is read in the same order as the footprint, so it
						// needs at least hoverX * hoverY cells.
						int accValue = myGridObject.myAcceptanceGrid.myCells[i];
						// 3,1 и 5 (Empty, Empty для оптимизации, оптимайзера) - в любом случае нужен готовый Ground 
						// Если тут появляются еще гриды, то нужно дабавить эти типы
						if (accValue == 3 || accValue == 1 || accValue == 5)
						{
							// A required cell gets frame 2 only if it lies on the grid and is
							// CELL_BUILDING_FREE; anything else gets frame 3 and rejects the
							// placement.
							if (index >= 0 && index < myGridObject.myGridData.myCells.Length &&
								myGridObject.myGridData.myCells[index] == GridObject.CELL_BUILDING_FREE)
							{
								setUV(index, 2);
							}
							else
							{
								setUV(index, 3);
								myGridObject.myAccepted = false;
							}
						} else
						{
							// Cells the acceptance grid does not require get frame 1 and do not
							// affect acceptance.
							setUV(index, 1);
						}
					}

					// The centre is only updated for an accepted placement; a rejected one keeps
					// the previous myHoverCenterX and myHoverCenterY.
					if (myGridObject.myAccepted)
					{
						float minX = float.PositiveInfinity;
						float minY = float.PositiveInfinity;

						float maxX = float.NegativeInfinity;
						float maxY = float.NegativeInfinity;

						for (int i = 0; i < size; i++)
						{
							int fy = -i / myGridObject.myHoverX + myGridObject.myHoverY - 1;
							int fx = i % myGridObject.myHoverX;
							int index = pos - fy * myGridObject.myGridData.size_x + fx;
							// The cover margin is left out: it is the same on every side, so the
							// centre stays, and near the grid edge it may lie off the grid.
							if (fx < myGridObject.myCoverGrid || fx >= myGridObject.myHoverX - myGridObject.myCoverGrid ||
								fy < myGridObject.myCoverGrid || fy >= myGridObject.myHoverY - myGridObject.myCoverGrid)
								continue;
							// Gathers the bounds of the element positions over the inner
							// footprint; if the cover margin takes up the whole footprint, no cell
							// is read, the bounds stay infinite and the centre comes out NaN.
							SpriteObject gridEl = myGridObject.myElements [index];
							Vector3 pp = gridEl.transform.position;
							if (minX > pp.x)
							{
								minX = pp.x;
							}

							if (maxX < pp.x)
							{
								maxX = pp.x;
							}

							if (minY > pp.y)
							{
								minY = pp.y;
							}

							if (maxY < pp.y)
							{
								maxY = pp.y;
							}
						} /// for  (int i = 0; i < size; i++)

						float cx = 0;
						float cy = 0;
						// Offset by footprint parity, in units of coeff: both sides even adds
						// nothing, even width with odd height adds (1.5, 0.75), odd width with
						// even height adds (1.5, -0.75), and both odd adds (3, 0).
						int xq = myGridObject.myHoverX % 2;
						int yq = myGridObject.myHoverY % 2;
						if (xq == 0)
						{
							if (yq != 0)
							{
								cx = myGridObject.coeff * 1.5f;
								cy = myGridObject.coeff * 0.75f;
							}
						}
						else
						{
							if (yq == 0)
							{
								cx = myGridObject.coeff * 1.5f;
								cy = -myGridObject.coeff * 0.75f;
							}
							else
							{
								cx = myGridObject.coeff * 3;
							}
						}

						// Centre of the bounding box plus the parity offset; with x bounds 1.0 and
						// 2.0 and no offset, myHoverCenterX is 1.5.
						myGridObject.myHoverCenterX = (maxX + minX) / 2f + cx;
						myGridObject.myHoverCenterY = (maxY + minY) / 2f + cy;


					} // End of myAccepted
				} // End of toSelect!=-1

				// Pushes the edits from clearPreviousHover and setUV to the mesh in one
				// assignment.
				if (myNeedUpdate)
				{
					myMesh.uv = myUV;
				}
			} // End of myLastSelected!=toSelect


			// Recorded even when unchanged, so the next update compares against this update's
			// cell.
			myLastSelected = toSelect;
			myGridObject.currentSelectedCell = myLastSelected;
			// Element hover only runs while a cell is selected, so when the pointer leaves the
			// grid the last hovered element stays recorded.
			if (myGridObject.myElementsOnGrid != null && myGridObject.currentSelectedCell != -1)
			{
				IGridHover clickedElementOnGrid = myGridObject.myElementsOnGrid[myGridObject.currentSelectedCell];
				if (clickedElementOnGrid != null)
				{
					// Road cells never count as a hovered element, even when an element is stored
					// for them.
					if (myGridObject.myGridData.myCells[myGridObject.currentSelectedCell] == GridObject.CELL_ROAD_2 ||
					   myGridObject.myGridData.myCells[myGridObject.currentSelectedCell] == GridObject.CELL_ROAD_EXPENSIVE)
					{
						clickedElementOnGrid = null;
					}
				}
				// Events fire only when the element changes: the old element gets MOUSE_LEAVE and
				// onLeave is also called on it straight away, then the new element gets
				// MOUSE_ENTER.
				if (myGridObject.myHoveredElementOnGrid != clickedElementOnGrid)
				{
					if (myGridObject.myHoveredElementOnGrid != null)
					{
						WindowEvent.fireEvent( myGridObject.myHoveredElementOnGrid, WindowEventType.MOUSE_LEAVE, delegate() {
							myGridObject.myHoveredElementOnGrid.onLeave();
						});
						myGridObject.myHoveredElementOnGrid.onLeave();
					}

					if (clickedElementOnGrid != null)
					{
						WindowEvent.fireEvent( clickedElementOnGrid, WindowEventType.MOUSE_ENTER, delegate() {
							clickedElementOnGrid.onEnter();
						});
					}
					
				}

				myGridObject.myHoveredElementOnGrid = clickedElementOnGrid;
			}
		}

		protected override void onCreated()
		{
			registerForUpdates();
			base.onCreated();
			myGridObject = getGrid();


			// hover levelSprites
			UnityEngine.Renderer meshRenderer = myGridObject.addComponent<MeshRenderer>();

			// A new unlit transparent material carries the hover texture; sorting order -30000
			// draws the overlay before renderers with higher orders.
			meshRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			Resource<Texture> hoverTexture = Core.resourceManager.getResource<Texture>(
				"Textures/grid/hoverTexture");
			meshRenderer.sharedMaterial.mainTexture = hoverTexture.resObject;
			meshRenderer.sortingOrder = -30000;

			Debug.LogError("EgyptLevel.onCreated");
			// Mesh.uv returns a copy, so myUV is a separate buffer that setAllTransparent and the
			// update write back.
			myUV = myGridObject.myGridMesh.getMesh().uv;
			myMesh = myGridObject.myGridMesh.getMesh();

			// Every cell starts on frame 0 before any hover is drawn.
			setAllTransparent();
			listenEvents<MouseClickEvent>(onClick, false);
			listenEvents<ChangeHoverCommand>(changeHoverCommand, false);

		}


		protected override void onSetActive( bool isActive )
		{
			base.onSetActive( isActive );

			// On deactivation the overlay is cleared and a ClickHoverEvent is sent with the same
			// true flag that onClick sends for a click that is not active.
			if (!isActive)
			{
				setAllTransparent();
				myGridObject.myEventRouter.fireEvent( new ClickHoverEvent( myGridObject, true ) );
			}
		}

		public void onClick(MouseClickEvent evt)
		{
			// A click while the preview is shown only dismisses it; nothing is forwarded to
			// elements.
			if (myGridObject.myJustShowHover)
			{
				myGridObject.myJustShowHover = false;
				myGridObject.myIsShowHover = false;
				Debug.LogError("myJustShowHover: " + myGridObject.myJustShowHover);

				setAllTransparent();
			}
			else
			{
				// Needs hover in use, an event router, and a selected cell strictly between 0 and
				// the last index of myElementsOnGrid, so the first and last cells never take
				// clicks.
				if(myGridObject.myUseHover && myGridObject.myEventRouter!=null && myGridObject.currentSelectedCell >0 && myGridObject.currentSelectedCell<myGridObject.myElementsOnGrid.Length-1)
				{
					// A click other than a left click is dropped while the tutorial fog screen is
					// up.
					if( !evt.isLeftButtonClick )
					{
						if(ni.game.tutorial.TutorialManager.isFogScreen())
							return;
					}
     	

					// A click is active only for a left click while isActiveDeeply() holds;
					// ClickHoverEvent receives the inverse.
					bool active;
					if ( evt == null || ! evt.isLeftButtonClick || ! isActiveDeeply())
						active = false;
					else
						active = true;
					myGridObject.myEventRouter.fireEvent( new ClickHoverEvent( myGridObject, !active ) );
					IGridHover clickedElementOnGrid = myGridObject.myElementsOnGrid[myGridObject.currentSelectedCell];

					// The element's onClick runs through WindowEvent.mouseClick only for an active
					// click on a cell that isCellOfBuildingForClicking accepts.
					if (clickedElementOnGrid != null && 
						myGridObject.isCellOfBuildingForClicking() && active)
					{
							WindowEvent.mouseClick( myGridObject.myElementsOnGrid[myGridObject.currentSelectedCell], delegate() {
                                myGridObject.myElementsOnGrid[myGridObject.currentSelectedCell].onClick(myGridObject.currentSelectedCell);
							} );
					}
					
				}
			}

		}

		public void changeHoverCommand(ChangeHoverCommand evt)
		{
			// Clears the old footprint first, so a footprint of another size leaves nothing
			// behind, and cancels any preview.
			setAllTransparent();

			if (myGridObject.myJustShowHover)
			{
				myGridObject.myIsShowHover = false;
				myGridObject.myJustShowHover = false;
				Debug.LogError("myJustShowHover: " + myGridObject.myJustShowHover);
			}

            myGridObject.setHover(evt.X, evt.Y, evt.GRID_DATA, evt.CoverGrid);
			myGridObject.setShowHover(evt.SHOW);


            // When ShowLevelGrid is on, the grid stays as onLoaded set it; otherwise its
            // visibility follows the command.
            if (!SystemConstants.ShowLevelGrid)
			{
				myGridObject.setVisible(evt.SHOW, true);
			}

		}


		/// <summary>
		/// Returns null when the current level object is not an EgyptLevel.
		/// </summary>
		public static GridObject getLevelGrid()
		{
			EgyptLevel egyptLevel = LevelObject.getLevelObject() as EgyptLevel;
			if (egyptLevel != null)
			{
				return egyptLevel.getGrid();
			}
				
			return null;
		}

		/// <summary>
		/// Returns null when the current level object is not an EgyptLevel.
		/// </summary>
		public static DisplayObject getLevelGridGround()
		{
			EgyptLevel egyptLevel = LevelObject.getLevelObject() as EgyptLevel;
			if (egyptLevel != null)
			{
				return egyptLevel.myGridground;
			}

			return null;
		}

		/// <summary>
		/// Returns null when there is no EgyptLevel grid.
		/// </summary>
		public static GridData getLevelGridData()
		{
			
			GridObject gridObject = getLevelGrid();
			if (gridObject != null)
			{
				return gridObject.myGridData;
			}

			return null;
		}

	}

}
