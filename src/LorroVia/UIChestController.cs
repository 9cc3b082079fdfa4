/*
 * Animates five transforms around a circle of fixed radius in a timed sequence started by
 * StartMove. In phase 1, element 0 spins slowly while the others ease into 72° spacing and element
 * 4 grows out from the center. Phase 2 rotates the ring rigidly, with speed rising then falling.
 * Phase 3 carries element 0 to a set angle while the spacing widens toward 90° and element 4
 * shrinks back; phase 4 stops all motion.
 */
using UnityEngine;
using SLua;
using Spark;

namespace LorroVia
{
	[CustomLuaClass]
	public class UIChestController : MonoBehaviour	
	{
		public Transform[] elements = new Transform[5];
		public Vector3 center = Vector3.zero;

		private int phase = 0;

		private float radius = 0;
		private float phaseTime = 0;

		public  float phase1Time = 3;
		public  float phase1Speed = 0.1f;

		public  float phase2Time = 3;
		public  float phase2Speed = 10;

		public  float phase3Time = 3;

		private float pauseTargetAngle = 0;
		private float pauseAngle = 0;

		/// <summary>
		/// The radius is element 0's distance from the local origin, so that element must already
		/// be placed.
		/// </summary>
		public void StartMove() {
			phase = 1;
			phaseTime = Time.time;
			radius = new Vector2(elements[0].localPosition.x, elements[0].localPosition.y).magnitude;
		}

		/// <summary>
		/// Angle in degrees counterclockwise from +x, in [0, 360); e.g. (0, -1) has unsigned angle
		/// 90 and a negative cross product, giving 270.
		/// </summary>
		float GetAngle(Vector2 pos) {
			Vector2 from = new Vector2(1,0);
			float angle = Vector2.Angle(from, pos);
			if(Vector3.Cross(from, pos).z < 0) {
				angle = 360 - angle;
			}
			return angle;
		}

		Vector3 GetPos(float angle) {
			float posX = Mathf.Cos(angle / 360 * 2 * Mathf.PI) * radius;
			float posY = Mathf.Sin(angle / 360 * 2 * Mathf.PI) * radius;
			return new Vector3(posX, posY, 0);
		}

		// Update is called once per frame
		void Update () {
			if(phase == 1) {
				float ratio = (Time.time - phaseTime)/phase1Time;
				float baseAngle = GetAngle(new Vector2(elements[0].localPosition.x, elements[0].localPosition.y));
				float newAngle = baseAngle + Time.deltaTime * phase1Speed * ratio;
				for(int i = 0; i < 5; i++) {
					if(i == 0) {
						elements[i].localPosition = GetPos(newAngle);
					}
					else {
						float targetAngle = newAngle - 72 * i;
						float currentAngle = GetAngle(new Vector2(elements[i].localPosition.x, elements[i].localPosition.y));
						Vector3 targetV3 = GetPos(targetAngle);
						targetAngle = GetAngle(targetV3);
						// Unwraps across 0°: a target just past 0 with the current angle above 180
						// becomes target + 360, so the lerp goes forward rather than back around.
						if(targetAngle < 90f && currentAngle > 180f) {
							targetAngle += 360;
						}
						targetAngle = Mathf.Lerp(currentAngle, targetAngle, ratio);
						if(i == 4) {
							targetV3 = GetPos(targetAngle);
							targetV3 = Vector3.Normalize(targetV3) * radius * (ratio);
							elements[i].localPosition = targetV3;
						}
						else {
							elements[i].localPosition = GetPos(targetAngle);
						}
					}
				}
				if(Time.time - phaseTime >= phase1Time) {
					phase = 2;
					phaseTime = Time.time;
				}
			}
			else if(phase == 2) {
				float ratio = (Time.time - phaseTime)/phase2Time;
				float baseAngle = GetAngle(new Vector2(elements[0].localPosition.x, elements[0].localPosition.y));
				float newAngle = 0;
				if(ratio <= 0.5f) {
					// Speed in degrees per second peaks at phase2Speed at the midpoint and never
					// drops below phase1Speed; e.g. ratio 0.25 gives 5 with the defaults.
					newAngle = baseAngle + Time.deltaTime * Mathf.Max(phase2Speed * ratio * 2, phase1Speed);
				}
				else {
					newAngle = baseAngle + Time.deltaTime *  Mathf.Max(phase2Speed * (1 - ratio) * 2, phase1Speed);
				}
				for(int i = 0; i < 5; i++) {
					if(i == 0) {
						elements[i].localPosition = GetPos(newAngle);
					}
					else {
						float targetAngle = newAngle - 72 * i;
						elements[i].localPosition = GetPos(targetAngle);
					}
				}
				if(Time.time - phaseTime >= phase2Time) {
					phase = 3;
					phaseTime = Time.time;
					pauseAngle = newAngle;
					// Stops 45° past the next quadrant boundary; the last branch covers angles of
					// 360 or more.
					if(newAngle >= 0f && newAngle < 90f) {
						pauseTargetAngle = 135;
					}
					else if(newAngle >= 90f && newAngle < 180f) {
						pauseTargetAngle = 225;
					}
					else if(newAngle >= 180f && newAngle < 270f) {
						pauseTargetAngle = 315;
					}
					else if(newAngle >= 270f && newAngle < 360f) {
						pauseTargetAngle = 405;
					}
					else {
						pauseTargetAngle = 145;
					}
				}
			}
			else if(phase == 3) {
				float ratio = (Time.time - phaseTime)/phase3Time;
				float newAngle = Mathf.Lerp(pauseAngle, pauseTargetAngle, ratio);
				for(int i = 0; i < 5; i++) {
					if(i == 0) {
						elements[i].localPosition = GetPos(newAngle);
					}
					else {
						// Spacing is 360 / (5 - ratio): 72° at the start and 90° at the end, when
						// element 4 has also shrunk to the center.
						float targetAngle = newAngle - (360f / (1 - ratio + 4)) * i;
						float currentAngle = GetAngle(new Vector2(elements[i].localPosition.x, elements[i].localPosition.y));
						Vector3 targetV3 = GetPos(targetAngle);
						targetAngle = GetAngle(targetV3);
						if(targetAngle < 90f && currentAngle > 180f) {
							targetAngle += 360;
						}
						// Elements only advance; one already past its target holds still.
						if(currentAngle < targetAngle) {
							targetAngle = Mathf.Lerp(currentAngle, targetAngle, ratio);
						}
						else {
							targetAngle = currentAngle;
						}
						if(i == 4) {
							targetV3 = GetPos(targetAngle);
							targetV3 = Vector3.Normalize(targetV3) * radius * (1 - ratio);
							elements[i].localPosition = targetV3;
						}
						else {
							elements[i].localPosition = GetPos(targetAngle);
						}
					}
				}
				if(Time.time - phaseTime >= phase3Time) {
					phase = 4;
					phaseTime = Time.time;
				}
			}
		}
	}
}
