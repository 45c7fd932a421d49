/*
 * Builds a grid of square cells over a rectangle centred on this object and answers queries on it:
 * which node lies under a world point, which neighbour to walk to next, and which neighbours are
 * free. Awake sizes the grid from gridWorldSize and nodeRadius and fills it once. Every query
 * reads that grid, so none may run before Awake. Nodes are shared objects, so changes to a node's
 * WalkedTimes or PropsSpawned are seen by later queries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WaypointManager : MonoBehaviour {

		/// <summary>
		/// Only read by OnDrawGizmos to highlight one node in blue; the query methods take their
		/// own node argument instead.
		/// </summary>
		public WaypointNode currWaypoint;		
		public LayerMask unwalkableMask;
		public LayerMask layerScanHeightMask;
		public Vector2 gridWorldSize;
		public float nodeRadius;
		public int gridSizeX, gridSizeY;
		WaypointNode[,] grid;

		float nodeDiameter;

		RaycastHit hitPoint;		
		Ray ray;

		void Awake() {
			nodeDiameter = nodeRadius * 2;
			// Cell counts round the area to whole cells: an area of 20 by 10 units with nodeRadius
			// 0.5 gives 20 by 10 nodes.
			gridSizeX = Mathf.RoundToInt(gridWorldSize.x / nodeDiameter);
			gridSizeY = Mathf.RoundToInt(gridWorldSize.y / nodeDiameter);
			CreateGrid();
		}

		void CreateGrid() {
				grid = new WaypointNode[gridSizeX,gridSizeY];
				Vector3 worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x/2 - Vector3.forward * gridWorldSize.y/2;
				for (int x = 0; x < gridSizeX; x ++) {
					for (int y = 0; y < gridSizeY; y ++) {
						Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.forward * (y * nodeDiameter + nodeRadius);
						// A cell is blocked if any collider on unwalkableMask touches a sphere of
						// nodeRadius at its centre.
						bool walkable = !(Physics.CheckSphere(worldPoint, nodeRadius, unwalkableMask));
						
						if (walkable) {
							hitPoint = new RaycastHit();
							// Walkable cells are dropped onto the surface below. The ray starts
							// 200 units above and reaches 500, so surfaces from 200 above to 300
							// below the grid plane are found. Blocked cells and misses keep the
							// plane height.
							ray = new Ray(worldPoint + new Vector3(0, 200f, 0), Vector3.down);
							if (Physics.Raycast(ray, out hitPoint, 500f, layerScanHeightMask)) {
								worldPoint = hitPoint.point;
							}
						}

						// A fresh Guid gives each node an identity that OnDrawGizmos compares
						// against.
						grid[x, y] = new WaypointNode(Guid.NewGuid(), walkable, worldPoint, x, y);
					}
				}
	}

		public WaypointNode GetWaypoint(Vector3 worldPosition) {
			// Measured from transform.position, the grid's centre in CreateGrid.
			float percentX = (worldPosition.x - transform.position.x + gridWorldSize.x / 2) / gridWorldSize.x;
			float percentY = (worldPosition.z - transform.position.z + gridWorldSize.y / 2) / gridWorldSize.y;
			percentX = Mathf.Clamp01(percentX);
			percentY = Mathf.Clamp01(percentY);
			// Positions outside the area clamp to the edge nodes. For a grid 20 units and 20 cells
			// wide, a point 5 units right of centre gives percentX 0.75 and x = round(19 * 0.75) =
			// 14.
			int x = Mathf.RoundToInt((gridSizeX-1) * percentX);
			int y = Mathf.RoundToInt((gridSizeY-1) * percentY);
			return grid[x,y];
		}

		/// <summary>
		/// The parameter hides the field of the same name, so this method neither reads nor changes
		/// the field.
		/// </summary>
		public WaypointNode GetNextWaypoint(WaypointNode currWaypoint) {		
			List<WaypointNode> walkables = new List<WaypointNode>();
			List<WaypointNode> walkeds = new List<WaypointNode>();
			// Scans the up-to-eight cells around the node, clipped at the grid edge. Walkable
			// cells never walked go to one list and already-walked ones to the other.
			for (int x = Math.Max(0, currWaypoint.xPos - 1); x <= Math.Min((currWaypoint.xPos + 1), gridSizeX - 1); x++) {
				for (int y = Math.Max(0, currWaypoint.yPos - 1); y <= Math.Min((currWaypoint.yPos + 1), gridSizeY - 1); y++) {
					if (x != currWaypoint.xPos || y != currWaypoint.yPos) {
						if (grid[x, y].Walkable) {
							if (grid[x, y].WalkedTimes > 0) {
								walkeds.Add(grid[x, y]);
							} else {
								walkables.Add(grid[x, y]);
							}
						}
					}
				}
			}
			
			if (walkables.Count > 0) {
				// An unvisited neighbour is picked at random; only when none exist is the
				// least-walked neighbour chosen. WalkedTimes is read here but never changed.
				currWaypoint = walkables[UnityEngine.Random.Range(0, walkables.Count)];
			} else if (walkeds.Count > 0) {
				// If no neighbour is walkable, the current node is returned and the walker stays.
				walkeds.Sort((unit1, unit2) => unit1.WalkedTimes.CompareTo(unit2.WalkedTimes));
				currWaypoint = walkeds[0];
			}
			return currWaypoint;
		}

		/// <summary>
		/// Returns every walkable neighbour, visited or not, in x-then-y order; an empty list means
		/// no walkable cell surrounds the node.
		/// </summary>
		public List<WaypointNode> GetWaypointsAround(WaypointNode currWaypoint) {
			List<WaypointNode> neighbours = new List<WaypointNode>();
			for (int x = Math.Max(0, currWaypoint.xPos - 1); x <= Math.Min((currWaypoint.xPos + 1), gridSizeX - 1); x++) {
				for (int y = Math.Max(0, currWaypoint.yPos - 1); y <= Math.Min((currWaypoint.yPos + 1), gridSizeY - 1); y++) {
					if (x != currWaypoint.xPos || y != currWaypoint.yPos) {
						if (grid[x, y].Walkable)
							neighbours.Add(grid[x, y]);
					}
				}
			}
			return neighbours;
		}

		/// <summary>
		/// Works like GetWaypointsAround but also skips cells with PropsSpawned set; it does not
		/// set that flag itself.
		/// </summary>
		public List<WaypointNode> GetPropsWaypointsAround(WaypointNode currWaypoint) {
			List<WaypointNode> neighbours = new List<WaypointNode>();
			for (int x = Math.Max(0, currWaypoint.xPos - 1); x <= Math.Min((currWaypoint.xPos + 1), gridSizeX - 1); x++) {
				for (int y = Math.Max(0, currWaypoint.yPos - 1); y <= Math.Min((currWaypoint.yPos + 1), gridSizeY - 1); y++) {
					if (x != currWaypoint.xPos || y != currWaypoint.yPos) {
						if (grid[x, y].Walkable && !grid[x, y].PropsSpawned)
							neighbours.Add(grid[x, y]);
					}
				}
			}
			return neighbours;
		}


		void OnDrawGizmos() {
			Gizmos.DrawWireCube(transform.position, new Vector3(gridWorldSize.x, 1, gridWorldSize.y));
			// The grid is null until Awake runs, so in edit mode only the outline cube is drawn.
			if (grid != null) {
				foreach (WaypointNode n in grid) {					
					if (currWaypoint != null) {
						if (currWaypoint.Id == n.Id) {
							Gizmos.color = Color.blue;
							Gizmos.DrawWireCube(n.Position, Vector3.one * (nodeDiameter - .1f));							
						} else {
							Gizmos.color = (n.Walkable) ? Color.green : Color.red;
							Gizmos.DrawWireCube(n.Position, Vector3.one * (nodeDiameter - .1f));
						}
					} else {
						Gizmos.color = (n.Walkable) ? Color.green : Color.red;
						Gizmos.DrawWireCube(n.Position, Vector3.one * (nodeDiameter - .1f));
					}
				}
			}
		}
}
