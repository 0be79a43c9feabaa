using System;
using System.Collections.Generic;
using UnityEngine;

namespace WorldCreatorEngine.Generators
{
    public sealed partial class ObjectsGenerator
    {
        private sealed partial class PlacementGrid
        {
            private float _maxRadius;

            /// <summary>
            /// Records the point and returns true when it overlaps no recorded point, else returns false
            /// (positions and radii in terrain units 0..1)
            /// </summary>
            public bool CanAddPlacementPoint(PlacementPoint point)
            {
                // A recorded point can only overlap if its centre lies within its own radius plus
                // the new radius. Every recorded radius is at most _maxRadius, so scanning cells
                // out to this reach finds every possible overlap.
                float reach = point.Radius + _maxRadius;
                for (int x = CellIndex(point.Position.x - reach); x <= CellIndex(point.Position.x + reach); x++)
                {
                    for (int z = CellIndex(point.Position.y - reach); z <= CellIndex(point.Position.y + reach); z++)
                    {
                        // Cells are allocated lazily, so an untouched cell is still null.
                        if (_grid[x, z] != null && _grid[x, z].Exists(p => Vector2.Distance(p.Position, point.Position) < p.Radius + point.Radius))
                        {
                            return false;
                        }
                    }
                }

                int cellX = CellIndex(point.Position.x);
                int cellZ = CellIndex(point.Position.y);
                if (_grid[cellX, cellZ] == null)
                {
                    _grid[cellX, cellZ] = new List<PlacementPoint>();
                }

                _grid[cellX, cellZ].Add(point);
                // _maxRadius only grows. One large point widens the scan for every later query.
                _maxRadius = Mathf.Max(_maxRadius, point.Radius);
                return true;
            }

            /// <summary>
            /// Maps a 0..1 coordinate to a cell, clamped to the edges. With 128 cells, 0.5 gives 64
            /// and -0.02 gives 0.
            /// </summary>
            private int CellIndex(float position)
            {
                return Mathf.Clamp((int)Math.Floor(position * _cellsPerAxis), 0, _cellsPerAxis - 1);
            }
        }
    }
}
