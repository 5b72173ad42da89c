/*
 * Holds a multiline text note that can be edited in the Inspector.
 */
using UnityEngine;

public class SelfDescription : MonoBehaviour
{
    [Multiline] public string description;
}
