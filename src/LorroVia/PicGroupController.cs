/*
 * Builds a formation from a picture. It creates one entity of the configured template for each
 * texture pixel that has any nonzero red, green or blue, placed entity_size per pixel away from
 * its own position. It destroys itself after its first update.
 */
using UnityEngine;

namespace LorroVia
{
	public class PicGroupController : EntityController
	{
		public PicGroupController( EntityData entityData ) : base( entityData )
		{
		}
		
		protected override void Initialize()
		{
			PicGroupControlData controlData = profile.controlInfo as PicGroupControlData;
			Texture2D pic = GameAssetManager.Load( controlData.pic_id ) as Texture2D;
			Color[] pixels = pic.GetPixels();
			int height = pic.height;
			int width = pic.width;
			
			EntityData entityData = XMLStaticData.GetEntity( controlData.entity_id );
			
			for( int j = 0; j < height; j++)
			{
				for( int i = 0; i < width; i++)
				{
					// Unity's GetPixels lists rows from the bottom up, so j counts up from the
					// bottom row and the y offset grows with it.
					Color col = pixels[j * width + i];
					// Alpha is ignored, so black pixels create nothing even when they are opaque.
					if( col.r > 0 || col.b > 0 || col.g > 0 )
					{
						EntityController controller = entityData.CreateController();
						controller.parent = this;
						controller.position = position + new Vector2( i * controlData.entity_size_x, j * controlData.entity_size_y ) ;
						controller.Create();
					}
				}
			}
		}
		
		protected override void AfterUpdate()
		{
			Destroy();
		}
	}
}
