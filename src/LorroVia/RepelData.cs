/*
 * Declares RepelData, a public class with no members.
 */
using UnityEngine;

namespace LorroVia
{
	public class RepelData
	{
	}
}
