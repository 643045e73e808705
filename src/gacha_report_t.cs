using UnityEngine;

/// <summary>
/// Declares an empty IDataPool type with no fields or methods.
/// </summary>
public class gacha_report_t : IDataPool
{
}
