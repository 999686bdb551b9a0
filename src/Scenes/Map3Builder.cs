using UnityEngine;

/// <summary>Chapter 3's map: the way runs down the middle and sweeps out to both sides.</summary>
public class Map3Builder : MapBuilder
{
    public override string Name => "Map 3";

    protected override Vector3[] WayPoints => new[]
    {
        new Vector3(0f, 0f, 9.5f), new Vector3(0f, 0f, 8f), new Vector3(-4.5f, 0f, 8f), new Vector3(-4.5f, 0f, 5f),
        new Vector3(4.5f, 0f, 5f), new Vector3(4.5f, 0f, 2f), new Vector3(-4.5f, 0f, 2f)
    };
}
