/*
 * Holds a serializable reference to the Text that shows a report message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CommonReportGroup
{
	public Text message;

}
