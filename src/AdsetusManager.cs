/*
 * Defines a MonoBehaviour whose Start method has an empty body.
 */
using UnityEngine;


public class AdsetusManager : MonoBehaviour
{
    void Start()
    {
    }
    
}
