/*
 * Holds a start time, a duration and a time value for a freeze, with no behavior of its own.
 */
using UnityEngine;


namespace LorroVia
{
    public class FreezeController
    {
        public float startTime;
        public float dur;
        public float timeMuit;

        public FreezeController()
        {

        }
    }
}
