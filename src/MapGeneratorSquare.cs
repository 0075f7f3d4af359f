/*
 * Builds a square hill map, sized by gold rush mode or the hometown map id, with a terrain pattern
 * picked from that id; some hometown ids go to the original generator instead. GetNextElevated
 * lowers the cell under a path step and returns a random value.
 */
using UnityEngine;

public class MapGeneratorSquare : MapGenerator
{
    [SerializeField]
    private MapGeneratorOriginal _generatorOriginal;

    [SerializeField]
    private bool _removeLandBlocksRandomly = true;

    protected override int _currentMapIndex
    {
        // Gold rush always reports index 0, which is a multiple of 11, so with land removal on,
        // its terrain is all 0.
        get { return GoldRushManager.isOn ? 0 : HometownManager.currentMapId; }
    }

    protected override bool CheckCanGenerate()
    {
        // Hometown ids 0, 3, 6 and so on go to the original generator.
        if (WorldManager.currentWorldType == WorldType.Hometown && HometownManager.currentMapId % 3 == 0 && _generatorOriginal != null)
        {
            PathGenerator.hasSecondPath = false;
            _generatorOriginal.SetMapController(_worldMapController);
            _generatorOriginal.Generate(_randomSeed, _percent);

            return false;
        }

        return true;
    }

    protected override void SetupSize()
    {
        if (GoldRushManager.isOn)
        {
            _width = _length = 7;
        }
        else
        {
            _length = 8 + (int)(4f * RandomUtils.Value(_randomSeed));
            _width = _length;
        }
        // 7 by 7 gives a height cap of 140 / 14 = 10; 8 by 8 gives 140 / 16 = 8.
        _maxHeight = 140 / (_width + _length);
    }

    protected override void RandomizeTerrain()
    {
        // 0 gives a flat height of 3, 1 gives the ramp x + 1, and 2 gives x / 2 + 1, rising every
        // second column.
        int randomValue = (int)(3f * RandomUtils.Value(_randomSeed));

        for (int x = 0; x < _width; x++)
        {
            for (int z = 0; z < _length; z++)
            {
                if (_removeLandBlocksRandomly && _currentMapIndex % 4 == 1)
                {
                    // z is checked against _width as well, which matches the length because the
                    // map is square.
                    if ((x > _width / 4 && x < _width * 3 / 4) || (z > _width / 4 && z < _width * 3 / 4))
                    {
                        _terrain[x, z] = 0;
                        continue;
                    }
                }

                if (_removeLandBlocksRandomly && _currentMapIndex % 11 == 0)
                {
                    _terrain[x, z] = 0;
                    continue;
                }

                if (randomValue > 0)
                {
                    _terrain[x, z] = x / randomValue + 1;
                }
                else
                {
                    _terrain[x, z] = 3;
                }
            }
        }
    }

    protected override int GetNextElevated(PathPoint pathPoint, ref int lastHeight)
    {
        // Above 1, or at least one below the house height, lastHeight is decremented before the
        // write, and the caller sees the drop through the ref: 3 becomes 2 and the cell is set to
        // 2.
        if (lastHeight > 1 || lastHeight >= _housePlatformPosition.y - 1f)
        {
            SetTerrain(pathPoint.x, pathPoint.z, --lastHeight);
        }
        else
        {
            SetTerrain(pathPoint.x, pathPoint.z, lastHeight);
        }

        return RandomUtils.Range(_randomSeed, 0, 5);
    }
}
