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

        private readonly byte[][] otherWorkerBuffers;
        private readonly float[][] otherWorkerBuffers2;

        private readonly int[] operations = new int[] { 1, -1 };

        public FilterBasicProcessorCPU()
        {
            otherWorkerBuffers2 = new float[threadCount][];
            otherWorkerBuffers = new byte[threadCount][];

            for (var i = 0; i < threadCount; i++)
            {
                otherWorkerBuffers2[i] = new float[(maxStep + 1) * 2];
                otherWorkerBuffers[i] = new byte[(maxStep + 1) * 2];
            }
        }

        protected override void BeginProcessing(ProcessDescriptionCPU description)
        {
            var strengthIndex = (int)Mathf.Log(description.StepSize, 2);
            var strengt = ((IFilterValueFloat)description.Filter.Levels[strengthIndex]).Value;
            var percentage = description.Filter.GetFilterValue("Transform %").AsFloat();

            strengthQuot = (strengt / 100f) * (percentage / 100f) / 1.5f;
            strength = (strengt / 100f);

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
            float diagTemp;
            float prevDiagTemp;
            int diagI;
            float curI;
            int prevDiagI;

            var stepSize = description.StepSize;
            var sci = otherWorkerBuffers2[workerIndex];

            float minValue, val, c, max;
            int row, op, opType;

            var opType2 = otherWorkerBuffers[workerIndex];

            for (var y = start; y < end; y++)
            {
                for (var z = 0; z < (stepSize * 4); z++)
                {
                    var u = z / 4 * 2 + z % 2;
                    var v = (z - (z / 4 * 4)) / 2 + y * 2;

                    description.ValueGenerator.GetValue(u, v, out sci[z], out opType2[z]);
                }

                xOrig = y * 2;

                if (stepSize > firstNonZero)
                {
                    for (x = 0; x < stepSize; x++)
                    {
                        var column = x * 2;

                        for (corner = 0; corner < 4; corner++)
                        {
                            diagTemp = description.Tmp[y, x];

                            maxIndex = stepSize - 1;

                            x = Mathf.Clamp(x, 0, maxIndex);
                            y = Mathf.Clamp(y, 0, maxIndex);

                            var start2 = (corner / 2 == 0) ? -1 : 1;
                            var start3 = (corner % 2 == 0) ? -1 : 1;

                            diagI = Mathf.Clamp(y + start2, 0, maxIndex);
                            prevDiagI = Mathf.Clamp(x + start3, 0, maxIndex);

                            prevDiagTemp = description.Tmp[diagI, x];
                            curI = description.Tmp[y, prevDiagI];
                            c = description.Tmp[diagI, prevDiagI];

                            MathHelper.Sort(diagTemp, prevDiagTemp, out minValue, out max);

                            if (curI > max)
                            {
                                max = curI;
                            }
                            else if (curI < minValue)
                            {
                                minValue = curI;
                            }

                            if (c > max)
                            {
                                max = c;
                            }
                            else if (c < minValue)
                            {
                                minValue = c;
                            }

                            val = (9.0f * diagTemp + 3.0f * prevDiagTemp + 3.0f * curI + c) / 16.0f;

                            var y3 = max - minValue;

                            row = x * 4 + corner;

                            if (max - val < y3 / 2)
                            {
                                description.Source[xOrig + corner / 2, column + corner % 2] = (val + (sci[row] * (max - val) * strengthQuot * operations[opType2[row]]));
                            }
                            else
                            {
                                description.Source[xOrig + corner / 2, column + corner % 2] = val + (sci[row] * (val - minValue) * strengthQuot * operations[opType2[row]]);
                            }
                        }
                    }
                }
                else
                {
                    for (opType = 0; opType < stepSize; opType++)
                    {
                        op = opType * 2;

                        description.Source[xOrig, op] = strength * sci[opType * 4];
                        description.Source[xOrig, op + 1] = strength * sci[opType * 4 + 1];
                        description.Source[xOrig + 1, op] = strength * sci[opType * 4 + 2];
                        description.Source[xOrig + 1, op + 1] = strength * sci[opType * 4 + 3];
                    }
                }
            }
        }
    }
}
