/*
 * Draws a laser that zigzags between two rays from the entity, separated by included_angle.
 * Initialize precomputes the refraction points in entity-relative space. Each UpdateMove advances
 * the head along them by laser_move_speed and lets the tail follow once the drawn length exceeds
 * laser_length. It spawns effects at newly reached vertices and sends the scaled path to the
 * renderer, and the entity dies when the tail reaches the last point.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace LorroVia {
	public class BrokenLineController:EntityController {

		private Vector2 head; //激光头

		private Vector2 tail; //激光尾

		/// <summary>
		/// The head lies between this vertex and the next one; tailStep plays the same role for the
		/// tail.
		/// </summary>
		private int headStep; //激光头处在listPositions中的位置

		private int tailStep; //激光尾处在listPositions中的位置

		private List<Vector2> listPositions = new List<Vector2>();  //保存激光折射点的相对位置

		private List<Vector3> listPath = new List<Vector3>(); //保存激光折射点的绝对位置

		private List<EntityController> list = new List<EntityController>();

		public BrokenLineController (EntityData entityData) : base (entityData) { }

		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();
			listPositions.Clear ();
			listPath.Clear ();
		}

		protected override void Initialize() {

			listPositions.Clear ();
			var controlData = this.info.controlInfo as BrokenLineControlData;
			Quaternion rotAnticlockwise = Quaternion.Euler(new Vector3(0f, 0f, -controlData.included_angle / 2));
			Quaternion rotClockwise = Quaternion.Euler(new Vector3(0f, 0f, controlData.included_angle / 2));
			head.x = 0;
			// The first point lies at distance |start_position| on one ray, and the sign of
			// start_position picks which ray.
			head.y = Mathf.Abs(controlData.start_position);
			if(controlData.start_position > 0) {  //根据start_position判断激光从左侧发射还是右侧发射
				head = rotClockwise * head;
			} else {
				head = rotAnticlockwise * head;
			}
			listPositions.Add (head);

			//计算出所有折射点，保存在listPositions中
			for(int i = 0; i < controlData.refraction_num; i++) {
				// Each new point goes on the other ray: rotating (0, d) by +included_angle/2 about
				// z gives a negative x, so the points alternate sides.
				Vector2 pos = listPositions [listPositions.Count - 1];
				// With included_angle 60 and refraction_angle 10, p = |pos| * sin 70 / sin 50 ≈
				// 1.23 |pos|, so each vertex lies about 23 percent farther from the origin than
				// the one before.
				float p = GetBrokenLinePoint (pos.magnitude);
				Vector2 pos2 = new Vector2 (0, Mathf.Abs(p));
				if(pos.x > 0) {
					listPositions.Add (rotClockwise * pos2);
				} else {
					listPositions.Add (rotAnticlockwise * pos2);
				}
			}
			head = tail = listPositions [0];
			headStep = tailStep = 0;
		}

		protected override void UpdateMove(float deltaTime) {
			var controlData = this.info.controlInfo as BrokenLineControlData;
			listPath.Clear ();
			float passedDis = 0; //head和tail在除去激光长度后，head或tail走过的路程
			float speed = deltaTime * controlData.laser_move_speed;  //激光头尾每帧移动的距离
			//头部增长
			while(passedDis < speed) {
				if (headStep + 1 >= listPositions.Count) {
					break;
				}
				Vector2 p = listPositions [headStep + 1] - head;
				// Whole segments are consumed while they fit in this frame's distance; reaching a
				// vertex spawns refraction_entity_id_2 on even indices and refraction_entity_id_1
				// on odd ones.
				if (p.magnitude + passedDis <= speed) { //如果头部增长一个折线段后，激光移动的距离依然小于一个激光移动的距离，则正常移动
					passedDis += p.magnitude;
					headStep++;
					head = listPositions [headStep];
					if (headStep % 2 == 0) {
						CreateEntity (controlData.refraction_entity_id_2, listPositions [headStep]);
					} else {
						CreateEntity (controlData.refraction_entity_id_1, listPositions [headStep]);
					}
				} else { //否则更新head的移动距离
					// The leftover distance moves the head part way along the current segment.
					head = head + (speed - passedDis) * p.normalized;
					break;
				}
			}

			float actualLaserLength = 0;
			float subLength = 0;
			//头部移动到尾部
			if (tailStep == headStep) {
				actualLaserLength = (head - tail).magnitude;
			} else {
				actualLaserLength += (listPositions [tailStep + 1] - tail).magnitude;
				for (int i = tailStep + 1; i < headStep; i++) {
					actualLaserLength += (listPositions [i + 1] - listPositions [i]).magnitude;
				}
				actualLaserLength += (head - listPositions [headStep]).magnitude;
			}
			// Once the head sits on the final point, the tail moves at full speed so the laser
			// shrinks away.
			if (head == listPositions [listPositions.Count - 1]) { //如果此时激光刚移动到目标位置，则尾部也移动一个激光移动距离
				subLength = speed;
			} else if (actualLaserLength <= controlData.laser_length) {  //只有当head和tail间的距离超过激光长度时，尾部才开始移动
				subLength = 0;
			} else {
				subLength = actualLaserLength - controlData.laser_length;
			}
			passedDis = 0;
			//尾部增长
			while(subLength > 0 && passedDis < speed) {
				if (tailStep + 1 >= listPositions.Count) {
					break;
				}
				Vector2 p = listPositions [tailStep + 1] - tail;
				// The tail crosses a vertex only if that segment fits in subLength; otherwise it
				// moves by what remains of speed along the segment.
				if (p.magnitude + passedDis <= subLength) {
					passedDis += p.magnitude;
					tailStep++;
					tail = listPositions [tailStep];
				} else {
					tail = tail + (speed - passedDis) * p.normalized;
					break;
				}
			}

			// Dying here leaves listPath empty, so the renderer receives an empty array.
			if (tailStep == listPositions.Count - 1) {
				Die (true);
			} else {
				listPath.Add (tail);
				for (int i = tailStep + 1; i < headStep + 1; i++) {
					if (listPositions [i] != tail) {  //如果拐点没有消除完，tail可能和listPositions[i]不相等
						// Each vertex the laser passes through is drawn as an arc of 10 points at
						// radius 10 spanning 180 - 2*refraction_angle degrees; for a vertex with x
						// < 0 and refraction_angle 10, the angles run 244, 228, down to 100.
						int N = 10;  //拐点处画圆，因为是突出展示折射的效果，所以要以画得比较像圆为基准.N表示用以绘制的点的数量
						for (int j = 1; j <= N; j++) {
							float angle = 0;
							if (listPositions [i].x < 0) {
								angle = 270 - controlData.refraction_angle - j * (180 - 2 * controlData.refraction_angle) / N;
							} else {
								angle = -90 + controlData.refraction_angle + j * (180 - 2 * controlData.refraction_angle) / N;
							}
							listPath.Add (listPositions [i] + 10 * (new Vector2 (Mathf.Cos (angle * Mathf.PI / 180f), Mathf.Sin (angle * Mathf.PI / 180f))));
						}
					}
				}
				if (head != listPositions [headStep]) {
					listPath.Add (head); //最后补上头部的位置
				}
				for (int i = 0; i < list.Count; i++) {
					list [i].Destroy ();
				}
				list.Clear ();

				// Path points are entity-relative game units and are multiplied by gameScale for
				// the renderer.
				for (int i = 0; i < listPath.Count; i++) {
					listPath [i] = GetLaserPosition (listPath [i]);
				}
			}
		
			if (render != null) {
				render.SetLaserPosition (listPath.ToArray ());
			}
		}

		private void CreateEntity(string entityId, Vector2 p) {
			if (string.IsNullOrEmpty (entityId)) //创建并添加折射拐点对吸血、命令产生的粒子特效
				return;
			EntityData childData = XMLStaticData.GetEntity (entityId);
			EntityController child = childData.CreateController ();
			child.angle = GetRotationAngle (true);
			// The point is shifted by gameOffest divided by gameScale before the child's render is
			// parented to this entity's render transform.
			child.position = p - Game.instance.gameOffest / Game.instance.gameScale;
			child.Create ();
			child.render.transform.SetParent (render.transform, false);
		}

		private Vector2 GetLaserPosition(Vector2 pos) {
			return pos * Game.instance.gameScale;
		}

		/// <summary>
		/// Law-of-sines ratio: returns p * sin(90 - a/2 + r) / sin(90 - a/2 - r), in degrees, where
		/// a is included_angle and r is refraction_angle.
		/// </summary>
		private float GetBrokenLinePoint(float p) {
			var controlData = this.info.controlInfo as BrokenLineControlData;
			return p / Mathf.Sin ((90 - controlData.included_angle / 2 - controlData.refraction_angle) * Mathf.PI / 180f) * Mathf.Sin ((90 - controlData.included_angle / 2 + controlData.refraction_angle) * Mathf.PI / 180f);
		}

	}
}
