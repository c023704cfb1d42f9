/*
 * Sums fractal simplex noise over several octaves for any input type T, with scaling and the noise
 * function supplied by a default-constructed struct witness. Each octave scales the input by a
 * power of Frequency_In and weights its noise by a power of Persistance_In.
 */
namespace _CoreLibBasics_.Math.Noise;

using System;

using VL.Lib.Mathematics;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Lang;
using VL.Lib.Animation;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using Xenko.Core.Mathematics;

using _CoreLibBasics_;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Math.Discrete.Unbounded.Irrational;
using _CoreLibBasics_.Math.Advanced.Adaptive;

#nullable enable

#pragma warning disable


[Serializable]
[ElementAttribute(TracingId = 23860U)]
public static class _Operations_
{
	public static float SimplexNoise<TWitness, T>(T Input_In, int Octaves_In, float Frequency_In, float Persistance_In)
		where TWitness : struct, IAdaptiveOperatorMulitply_Scale<T>, IAdaptiveSimplex<T>
	{
		var witness = default(TWitness);
		int octaveCount = VL.Lib.Primitive.Integer32Extensions.Inc(Octaves_In);
		float sum = 0f;
		// Octave 0 uses Pow(x, 0), so the first term is the unscaled input's noise at full weight.
		// With Frequency 2 and Persistance 0.5, octave 2 samples the input times 4 and adds that
		// noise times 0.25.
		for (int octave = 0; octave < octaveCount; octave++)
		{
			float frequency = VL.Lib.Primitive.Float32Extensions.Pow(Frequency_In, octave);
			T scaledInput = witness.OperatorMulitply_Scale(Input_In, frequency);
			float noise = witness.Simplex(scaledInput);
			float amplitude = VL.Lib.Primitive.Float32Extensions.Pow(Persistance_In, octave);
			sum = noise * amplitude + sum;
		}
		return sum;
	}
}

#nullable restore
