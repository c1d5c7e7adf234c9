// Stands in for the standard-assets third person controller; the game only keeps a field of this type.
using UnityEngine;

public class ThirdPersonController : MonoBehaviour
{
}
