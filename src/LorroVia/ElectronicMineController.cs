/*
 * Moves a mine in a straight line from its spawn position to a random point inside a configured
 * box, over moving_sec. Its lifetime limit equals that same duration.
 */
namespace LorroVia
{
    /// <summary>
    /// 地雷行为：在规定时间内从一个目标点移动到另一个点
    /// </summary>
    public class ElectronicMineController : EntityController
    {

        UnityEngine.Vector2 startMovePosition;
        UnityEngine.Vector2 endMovePosition;

        public ElectronicMineController(EntityData entityData)
            : base(entityData)
        {

        }

        protected override void Initialize()
        {
            ElectronicMineControlData cd = (profile.controlInfo as ElectronicMineControlData);
            startMovePosition = position;

            //初始化结束位置
            float w = cd.max_x == -1 ? Game.standardWidth : cd.max_x;
            float h = cd.max_y == -1 ? Game.standardHeight : cd.max_y;

            w = w - cd.min_x;
            h = h - cd.min_y;
            endMovePosition = new UnityEngine.Vector2(cd.min_x + (float)random.NextDouble() * w, cd.min_y + (float)random.NextDouble() * h);
            lifeTimeLimit = cd.moving_sec;
        }

        protected override void UpdateMove(float deltaTime)
        {
            ElectronicMineControlData cd = (profile.controlInfo as ElectronicMineControlData);
            // The clamp holds the mine at the end point once its lifetime exceeds moving_sec.
            position = UnityEngine.Vector2.Lerp(startMovePosition, endMovePosition, UnityEngine.Mathf.Clamp01(GetLifeTime() / cd.moving_sec));
        }
    }
}
