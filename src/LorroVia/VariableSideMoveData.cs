/*
 * Damage-response settings for side movement: threshold, duration factor, restore delay and
 * duration.
 */
using UnityEngine;

namespace LorroVia
{
    public class VariableSideMoveData
    {
        public int damage_cut_line;
        public float var_duration_factor_on_damaged;
        public float restore_delay_duration_after_damaged;
        public float restore_duration;
    }
}
