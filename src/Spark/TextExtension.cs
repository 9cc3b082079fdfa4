/*
 * Plain value holders for outline, shadow, gradient and underline text settings, each exposed to
 * Lua through SLua's CustomLuaClass attribute; every constructor simply overwrites the white,
 * size-one defaults with its arguments.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Spark
{
    [SLua.CustomLuaClass]
    public class OutLineEffect
    {
        public Color color = Color.white;
        public int size = 1;

        public OutLineEffect(Color color, int size)
        {
            this.color = color;
            this.size = size;
        }
    }

    [SLua.CustomLuaClass]
    public class ShadowEffect
    {
        public Color color = Color.white;
        public int size = 1;

        public ShadowEffect(Color color, int size)
        {
            this.color = color;
            this.size = size;
        }
    }

    [SLua.CustomLuaClass]
    public class GradientEffect
    {
        public Color top = Color.white;
        /// <summary>
        /// Capitalized unlike top, so scripts that read or write it, Lua included, must use this
        /// exact spelling.
        /// </summary>
        public Color Bottom = Color.white;

        public GradientEffect(Color top, Color bottom)
        {
            this.top = top;
            this.Bottom = bottom;
        }
    }

    [SLua.CustomLuaClass]
    public class UnderlineEffect
    {
        public Color color = Color.white;

        public UnderlineEffect(Color color)
        {
            this.color = color;
        }
    }
}
