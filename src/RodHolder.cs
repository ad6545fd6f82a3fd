/*
 * Has no members; it only marks the GameObject it is attached to.
 */
using UnityEngine;
using CakewalkIoC;

public class RodHolder : MonoBehaviour
{
}
