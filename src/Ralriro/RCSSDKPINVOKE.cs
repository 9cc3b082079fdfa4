using Ralriro;
using UnityEngine;
using UnityEngine.UI;

namespace Ralriro
{
    public sealed partial class RCSSDKPINVOKE
    {
    }
}
