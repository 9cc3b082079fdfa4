/*
 * A Unity component that plays for a player automatically. In follow mode it picks the
 * highest-grade monster that can be followed and sits more than m_minDistanceY above the player.
 * It slides the player sideways toward that monster at m_moveSpeed, within the plane's left and
 * right bounds. It also triggers a random skill at random intervals. SetData must be called before
 * StartRun, which reads those bounds and picks the first target. Update acts only while the AI is
 * running and the player allows AI, and it picks a new target whenever the current one stops
 * qualifying.
 */
using UnityEngine;

namespace LorroVia
{
	public class PlayerControllAI :MonoBehaviour
	{
		public const float MIN_OFFSET = 0.1f;
		
		public PlayerControllAIData m_data;
		
		private EntityController m_followEntity;
		private bool m_isFollowState;
		
		private PlayerController m_player;
		private float m_curTimeCount;
		private float m_curMaxTimeCount;
		
		private float m_minX;
		private float m_maxX;

		private bool m_isRun = true;

		public PlayerControllAI ()
		{
		}
		
		/// <summary>
		/// Reuses an existing component on obj or adds one, and returns null when obj is null.
		/// </summary>
		public static PlayerControllAI CreateController( GameObject obj )
		{
			PlayerControllAI ctroller = null;
			if( obj != null )
			{
				ctroller = obj.GetComponent<PlayerControllAI>();
				if( ctroller == null )
				{
					ctroller = obj.AddComponent<PlayerControllAI>();
				}
			}
			return ctroller;
		}
		
		public void SetData( PlayerControllAIData data )
		{
			m_data = data;
		}
		
		public void StartRun( PlayerController player )
		{
			m_player = player;
			PlaneControlData controlData = m_player.planeInfo.controlInfo as PlaneControlData;
			m_minX = controlData.pos_left;
			// pos_right is a margin measured from the right edge of the standard width.
			m_maxX = Game.standardWidth - controlData.pos_right;
			switch( m_data.m_mode )
			{
				case PlayerControllAIData.MODE.FOLLOW:
					m_isFollowState = true;
					ProFindFllowEntity();
					break;
			}
			m_isRun = true;
		}
		
		public void Stop()
		{
			m_isRun = false;
		}
		
		
		public void DestorySelf()
		{
			GameObject.Destroy( gameObject );
		}
		
		// Update is called once per frame
		void Update ()
		{
			if( m_isRun &&
			   m_player != null && 
			   m_player.IsCanUseAI())
			{
				
				if( m_isFollowState )
				{
					if( isContinueFollowTaget() == true )
					{
						FindAndMove();
					}
					else
					{
						// If no monster qualifies, the target stays null and the search runs again
						// every frame.
						ProFindFllowEntity();
					}
				}
				ProUseSkill();
			}
		}
		
		private void ProFindFllowEntity()
		{
			m_followEntity = FindFollowEntity();
		}
		
		private EntityController FindFollowEntity()
		{
			EntityController ret = null;
			for( int i=0, count = Game.instance.monsterEntitys.Count; i<count; ++i)
			{
				EntityController equal = Game.instance.monsterEntitys[i];
				if( IsCanFollow( equal ) )
				{
					if(ret == null )
					{
						ret = equal;
					}
					else
					{
						// The strict comparison keeps the earliest monster when grades are equal.
						if( ret.info.grade < equal.info.grade )//找优先度最高的
						{
							ret = equal;
						}
					}
				}
			}
			return ret;
		}
		
		private bool isContinueFollowTaget()
		{
			return IsCanFollow(m_followEntity);
		}
		
		private void FindAndMove()
		{
			float moveX = ( m_followEntity.position.x - m_player.position.x );			
			float speedX = m_data.m_moveSpeed * Time.deltaTime;
			
			
			// Example: m_moveSpeed 300 at 0.016 s gives a step of 4.8. A gap of 3 moves exactly 3,
			// a gap of -10 moves -4.8, and a gap of 0.1 or less moves nothing.
			float offset = Mathf.Abs( moveX );
			if( offset > MIN_OFFSET )
			{
				if( offset < speedX )
				{
					speedX = offset;
				}
				
				if( moveX < 0 )
				{
					speedX = -speedX; ;
				}
				
				float setX = Mathf.Clamp(  m_player.position.x + speedX , m_minX, m_maxX ); 
				
				Vector2 setPos = new Vector2(setX , m_player.position.y );
				m_player.SetPosition( setPos ); ;
			}
		}
		
		private bool IsCanFollow( EntityController follow )
		{
			if( follow != null && follow.IsCanFollowed() )
			{
				// The target must be higher than the player by more than m_minDistanceY.
				if( follow.position.y > m_player.position.y + m_data.m_minDistanceY )
				{
					return true;
				}
			}
			return false;
		}
		
		private void ProUseSkill()
		{
			m_curTimeCount += Time.deltaTime;
			// m_curMaxTimeCount starts at 0, so the first skill fires on the first frame that
			// qualifies, and each later wait is random between the min and max times. The counter
			// keeps growing while the other conditions fail.
			if( m_curTimeCount > m_curMaxTimeCount && m_isFollowState && isContinueFollowTaget() == true && Game.instance.stageType != 2 &&m_player.dashBuff == null)
			{
				m_curTimeCount = 0;
				m_curMaxTimeCount = Random.Range( m_data.m_useSkillMinTime, m_data.m_useSkillMaxTime );
				m_player.RandomUseSkill();
			}
		}
	}
}
