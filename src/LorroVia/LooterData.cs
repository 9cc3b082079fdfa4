/*
 * Fieldless class; EntityData keeps an instance in its looter field.
 */
using UnityEngine;

namespace LorroVia
{
	    public class LooterData
    {
        public LooterData() { }
    }

}
