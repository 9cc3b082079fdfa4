/*
 * Holds the state for one module of an entity, while the shared ModuleDataBase does the work
 * through its Init, Update and Destory callbacks. A module stays dormant until the parent's
 * curModuleIndex reaches its index. Update then initializes it lazily and keeps forwarding updates
 * until it is finished.
 */
using UnityEngine;
using System;

namespace LorroVia
{
	public class ModuleController
	{
		public int index;
		public bool inited;
		public bool finished;
		public bool enabled;
		public EntityController parent;
		public float startTime;
		public Vector2 startPostion;
		public Vector2 targetPosition;
		
		public int patternIndex = -1;
		public ModuleDataBase data;

		public float patternStartTime;
		public int patternSpawnIndex;
		public float velocity;
		public float speed;
		public int turnState;
		public float posY;
		public float rotate_angle;
		public float spin_speed = 0;
		public float rotate_speed = 0;
		public float sideMoveDist;
		public float sideMoveCenterOffest;
		
		public System.Random random;

		public ModuleController( ModuleDataBase data, EntityController parent )
		{
			this.parent = parent;
			this.data = data;
			// Shares the parent's random generator.
			this.random = parent.random;
		}

		public void Init()
		{
			if ( index > parent.curModuleIndex ) return;
			
			// Start times are measured from the parent's initTime, not from the game start.
			patternStartTime = startTime = Time.time - parent.initTime;
			startPostion = parent.position;
			data.Init( this );

			inited = true;
			enabled = true;

		}
		
		public void Update( float deltaTime )
		{
			if ( index > parent.curModuleIndex || finished ) return;
			
			if ( !inited ) Init();

			if ( enabled && !finished )
				data.Update( this, deltaTime );
		}
		
		public void Destory()
		{
			data.Destory( this );
		}
	}
}
