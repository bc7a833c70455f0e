using UnityEngine;

/// <summary>
/// A session's purchases; the race setup only creates it.
/// </summary>
public class PurchaseInfo
{
}
