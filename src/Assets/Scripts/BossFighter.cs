/*
 * Fighter subtype with no added members, giving boss fighters their own type.
 */
using UnityEngine;

public class BossFighter : Fighter
{
}
