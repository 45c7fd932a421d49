/*
 * Holds one grid cell's identity, walkability, world position and grid indices, plus the mutable
 * WalkedTimes and PropsSpawned values that WaypointManager's queries read. The parameterless
 * constructor leaves every property at its default.
 */
using UnityEngine;
using System;

	public class WaypointNode{

			public Guid Id { get; set; }
			public bool Walkable { get; set; }
			public Vector3 Position { get; set; }
			public int xPos { get; set; }
			public int yPos { get; set; }
			public int WalkedTimes { get; set; }
			public bool PropsSpawned { get; set; }

			public WaypointNode() {
			}

			public WaypointNode(Guid _Id, bool _walkable, Vector3 _worldPos, int _xPos, int _yPos) {
				Id = _Id;
				Walkable = _walkable;
				Position = _worldPos;
				xPos = _xPos;
				yPos = _yPos;
				WalkedTimes = 0;
				PropsSpawned = false;
			}
	}
