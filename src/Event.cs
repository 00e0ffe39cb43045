using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Contains any utility events.
/// </summary>
[Serializable] public class EventExitShop : UnityEvent { }
[Serializable] public class EventSentaku : UnityEvent<int> { }
[Serializable] public class EventSelect : UnityEvent<int> { }
