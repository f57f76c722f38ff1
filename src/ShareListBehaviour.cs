/*
 * A Unity component with no members, so it adds no behaviour.
 */
using UnityEngine;

public class ShareListBehaviour : MonoBehaviour
{
}
