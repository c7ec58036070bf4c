/*
 * Declares an empty Singleton subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEditor;

public class LogReader : Singleton<LogReader>
{
}
