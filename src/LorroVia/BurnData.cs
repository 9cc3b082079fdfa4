/*
 * A class with no fields or methods; it carries only its type.
 */
using UnityEngine;

namespace LorroVia
{
    public class BurnData
    {
    }
}
