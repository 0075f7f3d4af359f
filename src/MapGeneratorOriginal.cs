/*
 * Builds a randomly sized rectangular map of Perlin-noise terrain, shaped by the current map
 * index; other generators call it directly for the map ids they hand off.
 */
using UnityEngine;

public class MapGeneratorOriginal : MapGenerator
{
    protected override void SetupSize()
    {
        int mapIndex = _currentMapIndex;
        _width = 6;
        _length = 6;

        // Multiples of 4 stay a 6 by 6 box. Multiples of 7 that are not multiples of 4 get a long
        // narrow strip. Every other index grows each side by a random fraction of 6.
        if (mapIndex % 4 == 0)
        {
            // box
            _length = _width = 6;
        }
        else if (mapIndex % 7 == 0)
        {
            _length = 9 + RandomUtils.Range(_randomSeed, 0, 7);
            _width = 4 + RandomUtils.Range(_randomSeed, 0, 2);
        }
        else
        {
            _length += (int)((float)_length * RandomUtils.Value(_randomSeed));
            _width += (int)((float)_width * RandomUtils.Value(_randomSeed));
        }

        // Index 9 at 6 by 6 outside a dungeon gets a height cap of 140 / 12 = 11. Index 4 keeps
        // its cap of 5 but is then forced to 12 by 5.
        if (mapIndex > 8)
        {
            _maxHeight = DungeonManager.isInDungeon ? 10 : 140 / (_width + _length);
        }
        else
        {
            _maxHeight = 5;
        }

        if (mapIndex == 4)
        {
            _length = 12;
            _width = 5;
        }
    }

    protected override void RandomizeTerrain()
    {
        int startRandomValue = RandomUtils.Range(_randomSeed, 0, _length / 2);
        int endRandomValue = RandomUtils.Range(_randomSeed, startRandomValue, _length - 1);
        float value;
        for (int x = 0; x < _width; x++)
        {
            for (int z = 0; z < _length; z++)
            {
                if (_currentMapIndex >= 0)
                {
                    // Past index 10, the band of z between the two random bounds is flattened to
                    // 0.
                    if (_currentMapIndex > 10 && z >= startRandomValue && z <= endRandomValue)
                    {
                        _terrain[x, z] = 0;
                        continue;
                    }

                    // The noise input gets random jitter per cell, and the scaled result is lifted
                    // by one block.
                    value = Mathf.PerlinNoise((float)x / (float)_width + RandomUtils.Value(_randomSeed) * 0.5f, (float)z / (float)_length + RandomUtils.Value(_randomSeed) * 0.5f) * _maxHeight;
                    _terrain[x, z] = (int)value + 1;
                }
                else
                {
                    // Negative indices give a ramp that rises every four columns: x 0 to 3 at
                    // height 1, x 4 to 7 at height 2.
                    _terrain[x, z] = x / 4 + 1;
                }
            }
        }
    }
}
