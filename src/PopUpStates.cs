/*
 * Lists the pop-up states, with None meaning no pop-up.
 */
using UnityEngine;

public enum PopUpStates
{
    None,
    NoControler,
    NoOneSignedIn,
    Pause,
    Tutorial,
}
