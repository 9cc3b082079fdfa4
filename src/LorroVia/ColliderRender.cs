/*
 * Gives a game entity a 2D physics presence and reports its contacts to its EntityController.
 * Create needs data and category set first: it picks the object's layer and the mask used for
 * casts, adds a kinematic Rigidbody2D and, when cast_distance is zero, builds a trigger collider
 * from whichever shape data is present. Trigger callbacks, or per-step shape casts when
 * cast_distance is positive, all end in controller.OnControllerStay with both collider indices.
 * Mesh-type colliders have their outline rebuilt from the entity's render mesh whenever that
 * render flags a change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LorroVia;
using Spark;
using Spark.Lua;
using SLua;
using LuaInterface;
using System.Linq;

namespace LorroVia
{  
	public class ColliderRender : MonoBehaviour {
		public EntityController controller;
		public ColliderData data;
		public int index;
		public CONSTANT.CATEGORY category;
		public bool singleLaserMode;
		public bool hasLastHit;
		public Vector2 lastHitPosition;
		public Transform cacheTransform;
		public Rigidbody2D cacheRigidbody;
		private int hitLayer;
		private Vector2[] path;
		
		public void MovePostion(Vector2 v2) {
			this.transform.position = v2;
		}
		
		public void RotateRotation(float angle) {
			this.transform.rotation = Quaternion.Euler(0, 0, angle);
		}
		
		public void Create() {
			cacheTransform = transform;

			// Only these categories, plus the one whose value is 0, get a named layer; all others
			// keep their current layer.
			if ((int)category == 0 || category == CONSTANT.CATEGORY.PLAYER_ATTACK || category == CONSTANT.CATEGORY.PLAYER_BOMB || 
				category == CONSTANT.CATEGORY.MONSTER || category == CONSTANT.CATEGORY.MONSTER_ATTACK ||
				category == CONSTANT.CATEGORY.DROP_ITEM || category == CONSTANT.CATEGORY.MONSTER_DESTROY) {
				this.gameObject.layer = LayerMask.NameToLayer(CONSTANT.GetStringFromCategory(category));
			}

			ProColliderLayer();

			// The kinematic body lets trigger callbacks fire and gives FixedUpdate a rotation to
			// cast along; StartAwake means the body does not start asleep.
			cacheRigidbody = this.gameObject.AddComponent<Rigidbody2D>();
			cacheRigidbody.isKinematic = true;
			cacheRigidbody.sleepMode = RigidbodySleepMode2D.StartAwake;

			// Entities with a cast distance get no collider and are found only by the casts in
			// FixedUpdate. Shapes are tried in the order box, circle, ring, polygon, mesh, and
			// every size is multiplied by gameScale.
			if (data.cast_distance == 0) {
				if (data.box_collision_data != null) {
					BoxCollider2D box = this.gameObject.AddComponent<BoxCollider2D>();
					box.isTrigger = true;
					box.size = new Vector2(data.box_collision_data.width, data.box_collision_data.height) * Game.instance.gameScale;
					box.center = new Vector2(data.box_collision_data.offset_x, data.box_collision_data.offset_y) * Game.instance.gameScale;
				} else if (data.circle_collision_data != null) {
					CircleCollider2D circle = this.gameObject.AddComponent<CircleCollider2D>();
					circle.isTrigger = true;
					circle.radius = data.circle_collision_data.radius * Game.instance.gameScale;
					circle.center = new Vector2(data.circle_collision_data.offset_x, data.circle_collision_data.offset_y) * Game.instance.gameScale;
				} else if (data.ring_collision_data != null) {
					PolygonCollider2D polygon = this.gameObject.AddComponent<PolygonCollider2D>();
					polygon.isTrigger = true;
					Vector2 center = new Vector2(data.ring_collision_data.offset_x, data.ring_collision_data.offset_y) * Game.instance.gameScale;
					List<Vector2> pts = new List<Vector2>();
					// A zero inner radius starts the outline at the centre, which makes a pie
					// slice; a positive one adds an inner arc later, which makes a ring segment.
					if (data.ring_collision_data.min_radius == 0f) {
						pts.Add(center);
					}
					// The arc is centred on local +Y, since x uses sine and y uses cosine. For
					// center_angle 90 and angle_delta 20, segCount is ceil(4.5) = 5 and dAng is
					// 18, so the outer points sit at -45, -27, -9, 9, 27 and 45 degrees.
					float startAngle = -data.ring_collision_data.center_angle / 2;
					int segCount = Mathf.CeilToInt(data.ring_collision_data.center_angle / data.ring_collision_data.angle_delta);
					float dAng = data.ring_collision_data.center_angle / (float)segCount;

					for (int i = 0; i < segCount + 1; i++) {
						float rad = (startAngle + dAng * i) * Mathf.PI / 180f;
				      	pts.Add(center + new Vector2(Mathf.Sin(rad), Mathf.Cos(rad)) * data.ring_collision_data.radius * Game.instance.gameScale);
					}

					if (data.ring_collision_data.min_radius > 0f) {
						// Walks the inner arc backwards so that the outline does not cross itself.
						for (int i = segCount; i >= 0; i--) {
							float rad = (startAngle + dAng * i) * Mathf.PI / 180f;
				     	 	pts.Add(center + new Vector2(Mathf.Sin(rad), Mathf.Cos(rad)) * data.ring_collision_data.min_radius * Game.instance.gameScale);
						}
					}
					polygon.SetPath(0, pts.ToArray());
				} else if (data.polygon_collision_data != null) {
					PolygonCollider2D polygon = this.gameObject.AddComponent<PolygonCollider2D>();
					polygon.isTrigger = true;
					Vector2[] points = data.polygon_collision_data.GetPoints();
					polygon.SetPath(0, points);
				} else if (data.collision_type == "mesh"){
					PolygonCollider2D polygon = this.gameObject.AddComponent<PolygonCollider2D>();
					polygon.isTrigger = true;
				}
			}
		}
		
		void LateUpdate(){
			if(null != data && data.collision_type == "mesh"){
				RefreshPolygon();
			}
		}

		void FixedUpdate() {
			if (data != null && data.cast_distance > 0) {
				// Every physics step, casts forward along the body's negated rotation,
				// cast_distance times gameScale long, and reports each accepted target.
				Vector2 castTo = EntityController.GetAngleVector(-cacheRigidbody.rotation, data.cast_distance * Game.instance.gameScale);
				List<ColliderRender> renders = CastPhysicsWorld(cacheTransform.position, castTo, hitLayer);

				foreach (ColliderRender render in renders) {
					controller.OnControllerStay(render.controller, index, render.index);
				}
			}
		}
		
		void RefreshPolygon() {
			PolygonCollider2D polygon = collider2D as PolygonCollider2D;
			// Rebuilds only when the render has set collideChanged and a mesh exists, then clears
			// the flag so that frames without a change skip the work.
			if(polygon != null && controller.render != null && controller.render.collideChanged && controller.render.mesh != null && controller.render.mesh.sharedMesh != null){
				Vector3[] vs = controller.render.mesh.sharedMesh.vertices;
				if(vs.Length == 0){
					return;
				}

				// Reads the vertices as pairs: even ones fill the path forward from the start and
				// odd ones backward from the end. With six vertices v0 to v5, the path is v0, v2,
				// v4, v5, v3, v1.
				int len = vs.Length;
				int mid = vs.Length / 2;//中位数
				path = new Vector2[vs.Length]; 
				for(int i = 0; i < mid; i++){
					int n = i + i;
					Vector3 lh = vs[n];
					Vector3 rh = vs[n + 1];
					path[i] = new Vector2(lh.x, lh.y);
					path[len - i - 1] = new Vector2(rh.x, rh.y);
				}

				polygon.SetPath(0, path);
				controller.render.collideChanged = false;
			}
		}
		
		/// <summary>
		/// Picks a random local point inside the shape, using the controller's random source, and
		/// converts it to world and then entity coordinates. For a box, u and tr shift the point by
		/// up to half the width and height from the offset. For a circle, u scales the radius and
		/// tr sets the angle. For a polygon, three random vertices are blended, and they may
		/// repeat. Any other shape gives the collider origin.
		/// </summary>
		public Vector2 GetRandomColliderOffest() {
			Vector2 v = Vector2.zero;
			float u = (float)controller.random.NextDouble();
			float tr = (float)controller.random.NextDouble();

			if (data.box_collision_data != null) {
				v = new Vector2(data.box_collision_data.offset_x + (u - 0.5f) * data.box_collision_data.width, data.box_collision_data.offset_y + (tr - 0.5f) * data.box_collision_data.height) * Game.instance.gameScale;
			} else if (data.circle_collision_data != null) {
				v = new Vector2(data.circle_collision_data.offset_x + u * data.circle_collision_data.radius * Mathf.Sin(tr * Mathf.PI * 2), data.circle_collision_data.offset_y + u * data.circle_collision_data.radius * Mathf.Cos(tr * Mathf.PI * 2)) * Game.instance.gameScale;
			} else if (data.polygon_collision_data != null) {
				string[] points = data.polygon_collision_data.points.Split(',');
				Vector2[] pos = data.polygon_collision_data.GetPoints();
				Vector2 p1 = pos[controller.random.Next(pos.Length)];
				Vector2 p2 = pos[controller.random.Next(pos.Length)];
				Vector2 p3 = pos[controller.random.Next(pos.Length)];
				v = Vector2.Lerp(p1, p2, (float)controller.random.NextDouble());
				v = Vector2.Lerp(v, p3, (float)controller.random.NextDouble());
				v *= Game.instance.gameScale;
			}

			return Game.instance.GetEntityPosition(cacheTransform.TransformPoint(v));
		}

		/// <summary>
		/// A contact counts only when both controllers exist and neither is dead.
		/// </summary>
		public bool TestHit(ColliderRender render) {
			if (render != null) {
				if (controller != null && !render.controller.isDie && !controller.isDie) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Enter and Stay both report, so OnControllerStay is called on the first contact step and
		/// on every step after it.
		/// </summary>
		void OnTriggerEnter2D(Collider2D coll) {
			ColliderRender r = coll.gameObject.GetComponent<ColliderRender>();
			if (TestHit(r)) {
				controller.OnControllerStay(r.controller, index, r.index);
			}
		}

		void OnTriggerStay2D(Collider2D coll) {
			ColliderRender r = coll.gameObject.GetComponent<ColliderRender>();
			if (TestHit(r)) {
				controller.OnControllerStay(r.controller, index, r.index);
			}
		}

		/// <summary>
		/// Takes entity-space input and converts it to world units before casting.
		/// </summary>
		public List<ColliderRender> CastPhysics(Vector2 position, Vector2 distance, int layerMask = 0, bool inv = false) {
			Vector2 tPosition = Game.instance.GetTranformPosition(position);
			Vector2 tDistance = distance * Game.instance.gameScale;
			return CastPhysicsWorld(tPosition, tDistance, layerMask, inv);
		}

		/// <summary>
		/// Circle data is checked before box data; with neither, there are no hits and the list
		/// comes back empty. hasLastHit is reset on every call, and inv swaps which side runs
		/// TestCollideIndex and TestAttack.
		/// </summary>
		List<ColliderRender> CastPhysicsWorld(Vector2 position, Vector2 distance, int layerMask = 0, bool inv = false) {
			List<ColliderRender> returns = new List<ColliderRender>();
			RaycastHit2D[] hits = null;
			Vector2 offset = Vector2.zero;

			if (data.circle_collision_data != null) {
				offset = new Vector2(data.circle_collision_data.offset_x, data.circle_collision_data.offset_y) * Game.instance.gameScale;
				hits = Physics2D.CircleCastAll(position + offset, data.circle_collision_data.radius * Game.instance.gameScale, distance, distance.magnitude, layerMask);
			} else if (data.box_collision_data != null) {
				offset = new Vector2(data.box_collision_data.offset_x, data.box_collision_data.offset_y) * Game.instance.gameScale;
				hits = Physics2D.BoxCastAll(position + offset, new Vector2(data.box_collision_data.width, data.box_collision_data.height) * Game.instance.gameScale, 0, distance, distance.magnitude, layerMask);
			}

			hasLastHit = false;
			lastHitPosition = Vector2.zero;

			if (hits != null) {
				foreach (RaycastHit2D hit in hits) {
					ColliderRender ro = hit.transform.GetComponent<ColliderRender>();
					bool ret = false;
					if (inv) {
						ret = ro != null && ro.controller.TestCollideIndex(this.controller, ro.index, index) && ro.controller.TestAttack(controller);
					} else {
						ret = ro != null && controller.TestCollideIndex(ro.controller, index, ro.index) && controller.TestAttack(ro.controller);
					}
					
					if (ret) {
						hasLastHit = true;
						lastHitPosition = Game.instance.GetEntityPosition(hit.point);
						returns.Add(ro);
						// Laser mode stops at the first accepted hit and projects the hit point
						// onto the beam axis; a hit 5 units away and 60 degrees off axis gives a
						// dstLen of cos 60 × 5 = 2.5.
						if (singleLaserMode) {
							Vector2 startPosition = controller.position;
							offset = lastHitPosition - startPosition;
							float dstAng = EntityController.GetVectorAngle(offset);
							float dstLen = Mathf.Cos(Mathf.DeltaAngle(dstAng, -cacheRigidbody.rotation) / 180f * Mathf.PI) * offset.magnitude;
							lastHitPosition = startPosition + EntityController.GetAngleVector(-cacheRigidbody.rotation, dstLen);
							controller.lastHitPosition = ro.controller.lastHitPosition = lastHitPosition;
							break;
						} else {
							// Without laser mode, each accepted hit overwrites lastHitPosition, so
							// the last one in the array wins.
							controller.lastHitPosition = ro.controller.lastHitPosition = lastHitPosition;
						}
					}
				}
			}

			return returns;
		}

		void ProColliderLayer () {
			string layerName = string.Empty;
			
			// Player-side categories cast against the "monster" layer and monster-side ones
			// against the "player" layer.
			if ((int)category == 0 || category == CONSTANT.CATEGORY.PLAYER_ATTACK || category == CONSTANT.CATEGORY.PLAYER_BOMB) {
				layerName = "monster";
			} else if (category == CONSTANT.CATEGORY.MONSTER || category == CONSTANT.CATEGORY.MONSTER_ATTACK) {
				layerName = "player";
			}
			hitLayer = LayerMask.GetMask(layerName);
		}
	}
}
