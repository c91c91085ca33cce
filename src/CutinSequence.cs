using UnityEngine;
using System.Collections;

/// <summary>
/// Represent an event or a player control request
/// </summary>
public abstract class CutinSequence : MonoBehaviour {
    /// <summary>
    /// Defines a sequence of actions of this sequence
    /// </summary>
    public abstract IEnumerator Action(); 
}
