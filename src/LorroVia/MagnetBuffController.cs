/*
 * Implements a timed magnet buff attached to its parent that awards touching drop items to the
 * root entity. UpdateBuffTime adds up the elapsed time unless the buff is paused, IsDead reports
 * true once that time exceeds lifeTimeLimit, and ResetBuffTime restarts the count. With unique
 * set, the parent holds one magnet: an existing one is killed and replaced, and AfterDie clears
 * the parent's reference.
 */
using UnityEngine;

namespace LorroVia
{
	public class MagnetBuffController : EntityController
	{
		private bool m_isPause = false;		//是否暂停缓冲
		private float m_buffCurTime;
		
		public MagnetBuffController( EntityData entityData ) : base( entityData )
		{
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			
			dieTime = 0.5f;
			destroy_with_parent = true;
			boundary_check_disable = true;
			
			m_buffCurTime = 0;
			
			MagnetBuffControlData controlData = info.controlInfo as MagnetBuffControlData;
			
			lifeTimeLimit = controlData.life_time;
			
			AttachTo( parent, true );
			
			if ( GetRoot() != Game.instance.plane )
			{
				// Magnets whose root isn't Game.instance.plane never award items, because
				// OnControllerStay ignores contacts while ceasefire is set.
				ceasefire = true;
			}
			
			if ( controlData.unique )
			{
				if ( parent.magnetEntity != null )
				{
					parent.magnetEntity.Die( true );
				}
				parent.magnetEntity = this;
				if ( GetRoot() == Game.instance.plane )
				{
					Game.instance.battleUI.EnableBuff( BuffType.Magnet, lifeTimeLimit );
				}
				
			}
			
			
		}
		
		public override void OnControllerStay( EntityController controller, int index1, int index2 )
		{
			if( !isDie && !ceasefire )
			{
				DropItemController dropItem = controller as DropItemController;
				string controlLists = (info.controlInfo as MagnetBuffControlData).drop_item_limit;
				if( dropItem != null )
				{
					// A null limit accepts every item; otherwise the item's loot type must occur
					// within the drop_item_limit string.
					if( controlLists == null || controlLists.Contains(dropItem.info.lootee.type) )
					{
						dropItem.GetAward( GetRoot(), 10000 );
					}
				}
			}
		}
		
		protected override void AfterDie()
		{
			if ( (info.controlInfo as MagnetBuffControlData).unique )
			{
				// The check keeps a replaced magnet from clearing the reference to its replacement
				// if its AfterDie runs after the new magnet registered.
				if ( parent.magnetEntity == this )
				{
					parent.magnetEntity = null;
				}
				if ( GetRoot() == Game.instance.plane )
				{
					Game.instance.battleUI.DisableBuff( BuffType.Magnet );
				}
			}
		}
		
		public void PauseBuff()
		{
			m_isPause = true;
			Game.instance.battleUI.PauseBuff( BuffType.Magnet );
		}
		
		public void ResumeBuff()
		{
			m_isPause = false;
			Game.instance.battleUI.ResumeBuff( BuffType.Magnet );
		}
		
		public void ResetBuffTime()
		{
			m_buffCurTime = 0.0f;
			Game.instance.battleUI.EnableBuff( BuffType.Magnet, lifeTimeLimit );
		}
		
		public override void UpdateBuffTime(float deltaTime)
		{
			if (!m_isPause)
				m_buffCurTime += deltaTime;
		}
		
		public override bool IsDead(float deltaTime)
		{
			return m_buffCurTime > lifeTimeLimit;
		}
	}
}
