// Stand-in for the vehicle asset's car-selection script: nothing but what `enabled` needs.
using UnityEngine;

public class RCCCarChange : MonoBehaviour
{
}
