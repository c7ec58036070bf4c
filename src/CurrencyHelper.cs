/*
 * Holds currency symbol strings as mutable static fields for display text.
 */
using UnityEngine;

public static class CurrencyHelper
{
	public static string Pound = "£";
	public static string Euro = "@"; // '@' should be converted to the right symbol for Euro in the in-game font.
}
