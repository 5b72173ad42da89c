/*
 * Sniper crosshair that adds nothing to the Crosshair base behaviour.
 */
using UnityEngine;

public class Crosshair_Snipe : Crosshair
{
}
