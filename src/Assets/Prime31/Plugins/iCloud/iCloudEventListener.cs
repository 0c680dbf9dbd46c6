/*
 * Empty MonoBehaviour in the Prime31 namespace; it adds no fields or methods.
 */
using UnityEngine;


namespace Prime31
{
	public class iCloudEventListener : MonoBehaviour
	{
	}
}
