/*
 * Refines a heightmap by one step on the CPU. Each scanline of the coarse Tmp grid, StepSize cells
 * on a side, becomes two rows of Source, with every coarse cell yielding a 2x2 block.
 * BeginProcessing derives the strengths from the filter once per step, then ProcessScanlines runs
 * per worker over a range of rows using that worker's own random buffers. A block is either a
 * weighted interpolation of neighbours plus a random offset or, at steps up to the first non-zero
 * level, plain scaled random values.
 */
namespace WorldCreatorEngine.Filters.Basic
{
    using UnityEngine;
    using WorldCreatorEngine.Utilities;
    using WorldCreatorEngine.Filters.Values;
    using WorldCreatorEngine.Processors;

    /// <summary>
    /// The CPU Basic Filter Processor class.
    /// </summary>
    public sealed class FilterBasicProcessorCPU : ProcessorBaseCPU
    {
        private float strength;
        private float strengthQuot;
        private int firstNonZero;

        /// <summary>
        /// There is one buffer pair per worker index, so concurrent workers never write to the same
        /// arrays.
        /// </summary>
        private readonly byte[][] workerRandomSigns;
        private readonly float[][] workerRandomValues;

        /// <summary>
        /// Maps a random sign bit of 0 or 1 to +1 or -1.
        /// </summary>
        private readonly int[] operations = new int[] { 1, -1 };

        public FilterBasicProcessorCPU()
        {
            workerRandomValues = new float[threadCount][];
            workerRandomSigns = new byte[threadCount][];

            for (var i = 0; i < threadCount; i++)
            {
                workerRandomValues[i] = new float[(maxStep + 1) * 2];
                workerRandomSigns[i] = new byte[(maxStep + 1) * 2];
            }
        }

        protected override void BeginProcessing(ProcessDescriptionCPU description)
        {
            // The level is picked by log2 of the step, e.g. StepSize 8 reads Levels[3], named
            // "Level 16". A level of 50 with Transform 100 gives strength 0.5 and strengthQuot 0.5
            // * 1 / 1.5, about 0.333.
            var strengthIndex = (int)Mathf.Log(description.StepSize, 2);
            var levelStrength = ((IFilterValueFloat)description.Filter.Levels[strengthIndex]).Value;
            var percentage = description.Filter.GetFilterValue("Transform %").AsFloat();

            strengthQuot = (levelStrength / 100f) * (percentage / 100f) / 1.5f;
            strength = (levelStrength / 100f);

            // firstNonZero doubles once per leading level at or below float.Epsilon, e.g. levels
            // 0, 0, 40 give 4.
            firstNonZero = 1;
            foreach (IFilterValueFloat floatValue in description.Filter.Levels)
            {
                if (floatValue.Value > float.Epsilon)
                {
                    break;
                }

                firstNonZero *= 2;
            }
        }

        protected override void ProcessScanlines(ProcessDescriptionCPU description, int start, int end, int workerIndex)
        {
            int x;
            int xOrig;
            int corner;
            int maxIndex;
            float center;
            float rowNeighbour;
            int neighbourRow;
            float columnNeighbour;
            int neighbourColumn;

            var stepSize = description.StepSize;
            var randomValues = workerRandomValues[workerIndex];

            float minValue, interpolated, diagonalNeighbour, max;
            int row, column;

            var randomSigns = workerRandomSigns[workerIndex];

            for (var y = start; y < end; y++)
            {
                // Fills four random values per coarse cell. Index z = 4x + corner maps to fine
                // coordinates u = 2x + corner % 2 and v = 2y + corner / 2, e.g. z = 5 gives u = 3,
                // v = 2y. Seeding by fine coordinates keeps the values independent of how rows are
                // split among workers.
                for (var z = 0; z < (stepSize * 4); z++)
                {
                    var u = z / 4 * 2 + z % 2;
                    var v = (z - (z / 4 * 4)) / 2 + y * 2;

                    description.ValueGenerator.GetValue(u, v, out randomValues[z], out randomSigns[z]);
                }

                xOrig = y * 2;

                if (stepSize > firstNonZero)
                {
                    for (x = 0; x < stepSize; x++)
                    {
                        column = x * 2;

                        for (corner = 0; corner < 4; corner++)
                        {
                            center = description.Tmp[y, x];

                            maxIndex = stepSize - 1;

                            x = Mathf.Clamp(x, 0, maxIndex);
                            y = Mathf.Clamp(y, 0, maxIndex);

                            // corner / 2 picks the block row and corner % 2 the block column. Each
                            // corner looks toward the neighbours on its own side, clamped to the
                            // grid edge.
                            var rowDirection = (corner / 2 == 0) ? -1 : 1;
                            var columnDirection = (corner % 2 == 0) ? -1 : 1;

                            neighbourRow = Mathf.Clamp(y + rowDirection, 0, maxIndex);
                            neighbourColumn = Mathf.Clamp(x + columnDirection, 0, maxIndex);

                            rowNeighbour = description.Tmp[neighbourRow, x];
                            columnNeighbour = description.Tmp[y, neighbourColumn];
                            diagonalNeighbour = description.Tmp[neighbourRow, neighbourColumn];

                            MathHelper.Sort(center, rowNeighbour, out minValue, out max);

                            if (columnNeighbour > max)
                            {
                                max = columnNeighbour;
                            }
                            else if (columnNeighbour < minValue)
                            {
                                minValue = columnNeighbour;
                            }

                            if (diagonalNeighbour > max)
                            {
                                max = diagonalNeighbour;
                            }
                            else if (diagonalNeighbour < minValue)
                            {
                                minValue = diagonalNeighbour;
                            }

                            // The weights 9, 3, 3 and 1 sum to 16, favouring the centre. Example:
                            // centre, row and column at 0.5 and diagonal at 0.1 give 7.6 / 16 =
                            // 0.475, with min 0.1 and max 0.5.
                            interpolated = (9.0f * center + 3.0f * rowNeighbour + 3.0f * columnNeighbour + diagonalNeighbour) / 16.0f;

                            var range = max - minValue;

                            row = x * 4 + corner;

                            // The offset scales with the gap to whichever extreme lies nearer,
                            // here 0.5 - 0.475 = 0.025, which is below 0.2. With strengthQuot at
                            // most 1 the result stays between min and max.
                            if (max - interpolated < range / 2)
                            {
                                description.Source[xOrig + corner / 2, column + corner % 2] = (interpolated + (randomValues[row] * (max - interpolated) * strengthQuot * operations[randomSigns[row]]));
                            }
                            else
                            {
                                description.Source[xOrig + corner / 2, column + corner % 2] = interpolated + (randomValues[row] * (interpolated - minValue) * strengthQuot * operations[randomSigns[row]]);
                            }
                        }
                    }
                }
                else
                {
                    // At steps up to firstNonZero the coarse values are ignored, and each fine
                    // cell is the level strength times its random value.
                    for (x = 0; x < stepSize; x++)
                    {
                        column = x * 2;

                        description.Source[xOrig, column] = strength * randomValues[x * 4];
                        description.Source[xOrig, column + 1] = strength * randomValues[x * 4 + 1];
                        description.Source[xOrig + 1, column] = strength * randomValues[x * 4 + 2];
                        description.Source[xOrig + 1, column + 1] = strength * randomValues[x * 4 + 3];
                    }
                }
            }
        }
    }
}
