/*
 * A serializable parameterless UnityEvent, so fields of this type keep their listeners when
 * serialized.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SwipeEvent : UnityEvent { }
