/*
 * Singleton holding three editor-filled lists of parallaxed object metadata, one each for cave,
 * countryside and forest, with no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxedObjectsController : Singleton<ParallaxedObjectsController>
{
    public List<ParallaxedObjectMetadata> TheCaveObjects = new List<ParallaxedObjectMetadata>();
    public List<ParallaxedObjectMetadata> TheCountrysideObjects = new List<ParallaxedObjectMetadata>();
    public List<ParallaxedObjectMetadata> TheForestObjects = new List<ParallaxedObjectMetadata>();
}
