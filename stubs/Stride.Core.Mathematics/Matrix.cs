// Stand-in for Stride.Core.Mathematics.Matrix (the package is served only for net10): the members callers use.
// Row-major 4x4 matrix for row vectors (v * M), translation in M41..M43, as in Stride.
// Shared source: the Xenko.Core.Mathematics stand-in compiles this file again under its older name (XENKO).
using System;
using System.Globalization;
using System.Runtime.InteropServices;

#if XENKO
namespace Xenko.Core.Mathematics
#else
namespace Stride.Core.Mathematics
#endif
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct Matrix : IEquatable<Matrix>, IFormattable
    {
        public static readonly Matrix Zero = new Matrix();
        public static readonly Matrix Identity = new Matrix { M11 = 1.0f, M22 = 1.0f, M33 = 1.0f, M44 = 1.0f };

        public float M11, M21, M31, M41;
        public float M12, M22, M32, M42;
        public float M13, M23, M33, M43;
        public float M14, M24, M34, M44;

        public Matrix(float value)
        {
            M11 = M12 = M13 = M14 = M21 = M22 = M23 = M24 = M31 = M32 = M33 = M34 = M41 = M42 = M43 = M44 = value;
        }

        public Matrix(float M11, float M12, float M13, float M14, float M21, float M22, float M23, float M24,
            float M31, float M32, float M33, float M34, float M41, float M42, float M43, float M44)
        {
            this.M11 = M11; this.M12 = M12; this.M13 = M13; this.M14 = M14;
            this.M21 = M21; this.M22 = M22; this.M23 = M23; this.M24 = M24;
            this.M31 = M31; this.M32 = M32; this.M33 = M33; this.M34 = M34;
            this.M41 = M41; this.M42 = M42; this.M43 = M43; this.M44 = M44;
        }

        public Matrix(float[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 16) throw new ArgumentOutOfRangeException(nameof(values), "There must be sixteen and only sixteen input values for Matrix.");
            M11 = values[0]; M12 = values[1]; M13 = values[2]; M14 = values[3];
            M21 = values[4]; M22 = values[5]; M23 = values[6]; M24 = values[7];
            M31 = values[8]; M32 = values[9]; M33 = values[10]; M34 = values[11];
            M41 = values[12]; M42 = values[13]; M43 = values[14]; M44 = values[15];
        }

        public Vector4 Row1 { get => new Vector4(M11, M12, M13, M14); set { M11 = value.X; M12 = value.Y; M13 = value.Z; M14 = value.W; } }
        public Vector4 Row2 { get => new Vector4(M21, M22, M23, M24); set { M21 = value.X; M22 = value.Y; M23 = value.Z; M24 = value.W; } }
        public Vector4 Row3 { get => new Vector4(M31, M32, M33, M34); set { M31 = value.X; M32 = value.Y; M33 = value.Z; M34 = value.W; } }
        public Vector4 Row4 { get => new Vector4(M41, M42, M43, M44); set { M41 = value.X; M42 = value.Y; M43 = value.Z; M44 = value.W; } }

        public Vector3 Up { get => new Vector3(M21, M22, M23); set { M21 = value.X; M22 = value.Y; M23 = value.Z; } }
        public Vector3 Right { get => new Vector3(M11, M12, M13); set { M11 = value.X; M12 = value.Y; M13 = value.Z; } }
        public Vector3 Forward { get => new Vector3(-M31, -M32, -M33); set { M31 = -value.X; M32 = -value.Y; M33 = -value.Z; } }
        public Vector3 Backward { get => new Vector3(M31, M32, M33); set { M31 = value.X; M32 = value.Y; M33 = value.Z; } }

        public Vector3 TranslationVector { get => new Vector3(M41, M42, M43); set { M41 = value.X; M42 = value.Y; M43 = value.Z; } }
        public Vector3 ScaleVector { get => new Vector3(M11, M22, M33); set { M11 = value.X; M22 = value.Y; M33 = value.Z; } }

        public bool IsIdentity => Equals(Identity);

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return M11; case 1: return M12; case 2: return M13; case 3: return M14;
                    case 4: return M21; case 5: return M22; case 6: return M23; case 7: return M24;
                    case 8: return M31; case 9: return M32; case 10: return M33; case 11: return M34;
                    case 12: return M41; case 13: return M42; case 14: return M43; case 15: return M44;
                }
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            set
            {
                switch (index)
                {
                    case 0: M11 = value; break; case 1: M12 = value; break; case 2: M13 = value; break; case 3: M14 = value; break;
                    case 4: M21 = value; break; case 5: M22 = value; break; case 6: M23 = value; break; case 7: M24 = value; break;
                    case 8: M31 = value; break; case 9: M32 = value; break; case 10: M33 = value; break; case 11: M34 = value; break;
                    case 12: M41 = value; break; case 13: M42 = value; break; case 14: M43 = value; break; case 15: M44 = value; break;
                    default: throw new ArgumentOutOfRangeException(nameof(index));
                }
            }
        }

        public float this[int row, int column]
        {
            get => this[(row * 4) + column];
            set => this[(row * 4) + column] = value;
        }

        public float Determinant()
        {
            float temp1 = (M33 * M44) - (M34 * M43);
            float temp2 = (M32 * M44) - (M34 * M42);
            float temp3 = (M32 * M43) - (M33 * M42);
            float temp4 = (M31 * M44) - (M34 * M41);
            float temp5 = (M31 * M43) - (M33 * M41);
            float temp6 = (M31 * M42) - (M32 * M41);
            return ((((M11 * (((M22 * temp1) - (M23 * temp2)) + (M24 * temp3))) - (M12 * (((M21 * temp1) -
                (M23 * temp4)) + (M24 * temp5)))) + (M13 * (((M21 * temp2) - (M22 * temp4)) + (M24 * temp6)))) -
                (M14 * (((M21 * temp3) - (M22 * temp5)) + (M23 * temp6))));
        }

        public void Invert() => Invert(ref this, out this);
        public void Transpose() => Transpose(ref this, out this);

        public float[] ToArray() => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };

        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            translation = new Vector3(M41, M42, M43);
            scale = new Vector3(
                (float)Math.Sqrt((M11 * M11) + (M12 * M12) + (M13 * M13)),
                (float)Math.Sqrt((M21 * M21) + (M22 * M22) + (M23 * M23)),
                (float)Math.Sqrt((M31 * M31) + (M32 * M32) + (M33 * M33)));
            if (MathUtil.IsZero(scale.X) || MathUtil.IsZero(scale.Y) || MathUtil.IsZero(scale.Z))
            {
                rotation = Quaternion.Identity;
                return false;
            }
            var rotationMatrix = Identity;
            rotationMatrix.M11 = M11 / scale.X; rotationMatrix.M12 = M12 / scale.X; rotationMatrix.M13 = M13 / scale.X;
            rotationMatrix.M21 = M21 / scale.Y; rotationMatrix.M22 = M22 / scale.Y; rotationMatrix.M23 = M23 / scale.Y;
            rotationMatrix.M31 = M31 / scale.Z; rotationMatrix.M32 = M32 / scale.Z; rotationMatrix.M33 = M33 / scale.Z;
            Quaternion.RotationMatrix(ref rotationMatrix, out rotation);
            return true;
        }

        public static void Add(ref Matrix left, ref Matrix right, out Matrix result)
        {
            result = default;
            for (int i = 0; i < 16; i++) result[i] = left[i] + right[i];
        }
        public static Matrix Add(Matrix left, Matrix right) { Add(ref left, ref right, out var r); return r; }

        public static void Subtract(ref Matrix left, ref Matrix right, out Matrix result)
        {
            result = default;
            for (int i = 0; i < 16; i++) result[i] = left[i] - right[i];
        }
        public static Matrix Subtract(Matrix left, Matrix right) { Subtract(ref left, ref right, out var r); return r; }

        public static void Multiply(ref Matrix left, float right, out Matrix result)
        {
            result = default;
            for (int i = 0; i < 16; i++) result[i] = left[i] * right;
        }
        public static Matrix Multiply(Matrix left, float right) { Multiply(ref left, right, out var r); return r; }

        public static void Multiply(ref Matrix left, ref Matrix right, out Matrix result)
        {
            Matrix temp = default;
            temp.M11 = (left.M11 * right.M11) + (left.M12 * right.M21) + (left.M13 * right.M31) + (left.M14 * right.M41);
            temp.M12 = (left.M11 * right.M12) + (left.M12 * right.M22) + (left.M13 * right.M32) + (left.M14 * right.M42);
            temp.M13 = (left.M11 * right.M13) + (left.M12 * right.M23) + (left.M13 * right.M33) + (left.M14 * right.M43);
            temp.M14 = (left.M11 * right.M14) + (left.M12 * right.M24) + (left.M13 * right.M34) + (left.M14 * right.M44);
            temp.M21 = (left.M21 * right.M11) + (left.M22 * right.M21) + (left.M23 * right.M31) + (left.M24 * right.M41);
            temp.M22 = (left.M21 * right.M12) + (left.M22 * right.M22) + (left.M23 * right.M32) + (left.M24 * right.M42);
            temp.M23 = (left.M21 * right.M13) + (left.M22 * right.M23) + (left.M23 * right.M33) + (left.M24 * right.M43);
            temp.M24 = (left.M21 * right.M14) + (left.M22 * right.M24) + (left.M23 * right.M34) + (left.M24 * right.M44);
            temp.M31 = (left.M31 * right.M11) + (left.M32 * right.M21) + (left.M33 * right.M31) + (left.M34 * right.M41);
            temp.M32 = (left.M31 * right.M12) + (left.M32 * right.M22) + (left.M33 * right.M32) + (left.M34 * right.M42);
            temp.M33 = (left.M31 * right.M13) + (left.M32 * right.M23) + (left.M33 * right.M33) + (left.M34 * right.M43);
            temp.M34 = (left.M31 * right.M14) + (left.M32 * right.M24) + (left.M33 * right.M34) + (left.M34 * right.M44);
            temp.M41 = (left.M41 * right.M11) + (left.M42 * right.M21) + (left.M43 * right.M31) + (left.M44 * right.M41);
            temp.M42 = (left.M41 * right.M12) + (left.M42 * right.M22) + (left.M43 * right.M32) + (left.M44 * right.M42);
            temp.M43 = (left.M41 * right.M13) + (left.M42 * right.M23) + (left.M43 * right.M33) + (left.M44 * right.M43);
            temp.M44 = (left.M41 * right.M14) + (left.M42 * right.M24) + (left.M43 * right.M34) + (left.M44 * right.M44);
            result = temp;
        }
        public static Matrix Multiply(Matrix left, Matrix right) { Multiply(ref left, ref right, out var r); return r; }

        public static void Negate(ref Matrix value, out Matrix result) => Multiply(ref value, -1.0f, out result);
        public static Matrix Negate(Matrix value) { Negate(ref value, out var r); return r; }

        public static void Invert(ref Matrix value, out Matrix result)
        {
            float b0 = (value.M31 * value.M42) - (value.M32 * value.M41);
            float b1 = (value.M31 * value.M43) - (value.M33 * value.M41);
            float b2 = (value.M34 * value.M41) - (value.M31 * value.M44);
            float b3 = (value.M32 * value.M43) - (value.M33 * value.M42);
            float b4 = (value.M34 * value.M42) - (value.M32 * value.M44);
            float b5 = (value.M33 * value.M44) - (value.M34 * value.M43);

            float d11 = value.M22 * b5 + value.M23 * b4 + value.M24 * b3;
            float d12 = value.M21 * b5 + value.M23 * b2 + value.M24 * b1;
            float d13 = value.M21 * -b4 + value.M22 * b2 + value.M24 * b0;
            float d14 = value.M21 * b3 + value.M22 * -b1 + value.M23 * b0;

            float det = value.M11 * d11 - value.M12 * d12 + value.M13 * d13 - value.M14 * d14;
            if (Math.Abs(det) == 0.0f)
            {
                result = Zero;
                return;
            }

            det = 1f / det;

            float a0 = (value.M11 * value.M22) - (value.M12 * value.M21);
            float a1 = (value.M11 * value.M23) - (value.M13 * value.M21);
            float a2 = (value.M14 * value.M21) - (value.M11 * value.M24);
            float a3 = (value.M12 * value.M23) - (value.M13 * value.M22);
            float a4 = (value.M14 * value.M22) - (value.M12 * value.M24);
            float a5 = (value.M13 * value.M24) - (value.M14 * value.M23);

            float d21 = value.M12 * b5 + value.M13 * b4 + value.M14 * b3;
            float d22 = value.M11 * b5 + value.M13 * b2 + value.M14 * b1;
            float d23 = value.M11 * -b4 + value.M12 * b2 + value.M14 * b0;
            float d24 = value.M11 * b3 + value.M12 * -b1 + value.M13 * b0;

            float d31 = value.M42 * a5 + value.M43 * a4 + value.M44 * a3;
            float d32 = value.M41 * a5 + value.M43 * a2 + value.M44 * a1;
            float d33 = value.M41 * -a4 + value.M42 * a2 + value.M44 * a0;
            float d34 = value.M41 * a3 + value.M42 * -a1 + value.M43 * a0;

            float d41 = value.M32 * a5 + value.M33 * a4 + value.M34 * a3;
            float d42 = value.M31 * a5 + value.M33 * a2 + value.M34 * a1;
            float d43 = value.M31 * -a4 + value.M32 * a2 + value.M34 * a0;
            float d44 = value.M31 * a3 + value.M32 * -a1 + value.M33 * a0;

            result = new Matrix(
                +d11 * det, -d21 * det, +d31 * det, -d41 * det,
                -d12 * det, +d22 * det, -d32 * det, +d42 * det,
                +d13 * det, -d23 * det, +d33 * det, -d43 * det,
                -d14 * det, +d24 * det, -d34 * det, +d44 * det);
        }
        public static Matrix Invert(Matrix value) { Invert(ref value, out var r); return r; }

        public static void Transpose(ref Matrix value, out Matrix result)
            => result = new Matrix(
                value.M11, value.M21, value.M31, value.M41,
                value.M12, value.M22, value.M32, value.M42,
                value.M13, value.M23, value.M33, value.M43,
                value.M14, value.M24, value.M34, value.M44);
        public static Matrix Transpose(Matrix value) { Transpose(ref value, out var r); return r; }

        public static void Lerp(ref Matrix start, ref Matrix end, float amount, out Matrix result)
        {
            result = default;
            for (int i = 0; i < 16; i++) result[i] = MathUtil.Lerp(start[i], end[i], amount);
        }
        public static Matrix Lerp(Matrix start, Matrix end, float amount) { Lerp(ref start, ref end, amount, out var r); return r; }

        public static void Scaling(ref Vector3 scale, out Matrix result) => Scaling(scale.X, scale.Y, scale.Z, out result);
        public static Matrix Scaling(Vector3 scale) { Scaling(ref scale, out var r); return r; }
        public static void Scaling(float x, float y, float z, out Matrix result) { result = Identity; result.M11 = x; result.M22 = y; result.M33 = z; }
        public static Matrix Scaling(float x, float y, float z) { Scaling(x, y, z, out var r); return r; }
        public static void Scaling(float scale, out Matrix result) => Scaling(scale, scale, scale, out result);
        public static Matrix Scaling(float scale) { Scaling(scale, out var r); return r; }

        public static void Translation(ref Vector3 value, out Matrix result) => Translation(value.X, value.Y, value.Z, out result);
        public static Matrix Translation(Vector3 value) { Translation(ref value, out var r); return r; }
        public static void Translation(float x, float y, float z, out Matrix result) { result = Identity; result.M41 = x; result.M42 = y; result.M43 = z; }
        public static Matrix Translation(float x, float y, float z) { Translation(x, y, z, out var r); return r; }

        public static void RotationX(float angle, out Matrix result)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            result = Identity; result.M22 = cos; result.M23 = sin; result.M32 = -sin; result.M33 = cos;
        }
        public static Matrix RotationX(float angle) { RotationX(angle, out var r); return r; }

        public static void RotationY(float angle, out Matrix result)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            result = Identity; result.M11 = cos; result.M13 = -sin; result.M31 = sin; result.M33 = cos;
        }
        public static Matrix RotationY(float angle) { RotationY(angle, out var r); return r; }

        public static void RotationZ(float angle, out Matrix result)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            result = Identity; result.M11 = cos; result.M12 = sin; result.M21 = -sin; result.M22 = cos;
        }
        public static Matrix RotationZ(float angle) { RotationZ(angle, out var r); return r; }

        public static void RotationAxis(ref Vector3 axis, float angle, out Matrix result)
        {
            var n = Vector3.Normalize(axis);
            float x = n.X, y = n.Y, z = n.Z;
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            float xx = x * x, yy = y * y, zz = z * z, xy = x * y, xz = x * z, yz = y * z;
            result = Identity;
            result.M11 = xx + (cos * (1.0f - xx));
            result.M12 = (xy - (cos * xy)) + (sin * z);
            result.M13 = (xz - (cos * xz)) - (sin * y);
            result.M21 = (xy - (cos * xy)) - (sin * z);
            result.M22 = yy + (cos * (1.0f - yy));
            result.M23 = (yz - (cos * yz)) + (sin * x);
            result.M31 = (xz - (cos * xz)) + (sin * y);
            result.M32 = (yz - (cos * yz)) - (sin * x);
            result.M33 = zz + (cos * (1.0f - zz));
        }
        public static Matrix RotationAxis(Vector3 axis, float angle) { RotationAxis(ref axis, angle, out var r); return r; }

        public static void RotationQuaternion(ref Quaternion rotation, out Matrix result)
        {
            float xx = rotation.X * rotation.X, yy = rotation.Y * rotation.Y, zz = rotation.Z * rotation.Z;
            float xy = rotation.X * rotation.Y, zw = rotation.Z * rotation.W, zx = rotation.Z * rotation.X;
            float yw = rotation.Y * rotation.W, yz = rotation.Y * rotation.Z, xw = rotation.X * rotation.W;
            result = Identity;
            result.M11 = 1.0f - (2.0f * (yy + zz));
            result.M12 = 2.0f * (xy + zw);
            result.M13 = 2.0f * (zx - yw);
            result.M21 = 2.0f * (xy - zw);
            result.M22 = 1.0f - (2.0f * (zz + xx));
            result.M23 = 2.0f * (yz + xw);
            result.M31 = 2.0f * (zx + yw);
            result.M32 = 2.0f * (yz - xw);
            result.M33 = 1.0f - (2.0f * (yy + xx));
        }
        public static Matrix RotationQuaternion(Quaternion rotation) { RotationQuaternion(ref rotation, out var r); return r; }

        public static void RotationYawPitchRoll(float yaw, float pitch, float roll, out Matrix result)
        {
            Quaternion.RotationYawPitchRoll(yaw, pitch, roll, out var q);
            RotationQuaternion(ref q, out result);
        }
        public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll) { RotationYawPitchRoll(yaw, pitch, roll, out var r); return r; }

        public static void Transformation(ref Vector3 scaling, ref Quaternion rotation, ref Vector3 translation, out Matrix result)
        {
            RotationQuaternion(ref rotation, out result);
            result.M11 *= scaling.X; result.M12 *= scaling.X; result.M13 *= scaling.X;
            result.M21 *= scaling.Y; result.M22 *= scaling.Y; result.M23 *= scaling.Y;
            result.M31 *= scaling.Z; result.M32 *= scaling.Z; result.M33 *= scaling.Z;
            result.M41 = translation.X; result.M42 = translation.Y; result.M43 = translation.Z;
        }
        public static Matrix Transformation(Vector3 scaling, Quaternion rotation, Vector3 translation) { Transformation(ref scaling, ref rotation, ref translation, out var r); return r; }

        public static void LookAtLH(ref Vector3 eye, ref Vector3 target, ref Vector3 up, out Matrix result)
        {
            var zaxis = Vector3.Normalize(target - eye);
            LookAt(ref eye, ref up, zaxis, out result);
        }
        public static Matrix LookAtLH(Vector3 eye, Vector3 target, Vector3 up) { LookAtLH(ref eye, ref target, ref up, out var r); return r; }

        public static void LookAtRH(ref Vector3 eye, ref Vector3 target, ref Vector3 up, out Matrix result)
        {
            var zaxis = Vector3.Normalize(eye - target);
            LookAt(ref eye, ref up, zaxis, out result);
        }
        public static Matrix LookAtRH(Vector3 eye, Vector3 target, Vector3 up) { LookAtRH(ref eye, ref target, ref up, out var r); return r; }

        static void LookAt(ref Vector3 eye, ref Vector3 up, Vector3 zaxis, out Matrix result)
        {
            var xaxis = Vector3.Normalize(Vector3.Cross(up, zaxis));
            var yaxis = Vector3.Cross(zaxis, xaxis);
            result = Identity;
            result.M11 = xaxis.X; result.M21 = xaxis.Y; result.M31 = xaxis.Z;
            result.M12 = yaxis.X; result.M22 = yaxis.Y; result.M32 = yaxis.Z;
            result.M13 = zaxis.X; result.M23 = zaxis.Y; result.M33 = zaxis.Z;
            result.M41 = -Vector3.Dot(xaxis, eye);
            result.M42 = -Vector3.Dot(yaxis, eye);
            result.M43 = -Vector3.Dot(zaxis, eye);
        }

        public static void OrthoOffCenterLH(float left, float right, float bottom, float top, float znear, float zfar, out Matrix result)
        {
            float zRange = 1.0f / (zfar - znear);
            result = Identity;
            result.M11 = 2.0f / (right - left);
            result.M22 = 2.0f / (top - bottom);
            result.M33 = zRange;
            result.M41 = (left + right) / (left - right);
            result.M42 = (top + bottom) / (bottom - top);
            result.M43 = -znear * zRange;
        }
        public static Matrix OrthoOffCenterLH(float left, float right, float bottom, float top, float znear, float zfar) { OrthoOffCenterLH(left, right, bottom, top, znear, zfar, out var r); return r; }

        public static void OrthoOffCenterRH(float left, float right, float bottom, float top, float znear, float zfar, out Matrix result)
        {
            OrthoOffCenterLH(left, right, bottom, top, znear, zfar, out result);
            result.M33 *= -1.0f;
        }
        public static Matrix OrthoOffCenterRH(float left, float right, float bottom, float top, float znear, float zfar) { OrthoOffCenterRH(left, right, bottom, top, znear, zfar, out var r); return r; }

        public static void OrthoLH(float width, float height, float znear, float zfar, out Matrix result)
            => OrthoOffCenterLH(-width * 0.5f, width * 0.5f, -height * 0.5f, height * 0.5f, znear, zfar, out result);
        public static Matrix OrthoLH(float width, float height, float znear, float zfar) { OrthoLH(width, height, znear, zfar, out var r); return r; }

        public static void OrthoRH(float width, float height, float znear, float zfar, out Matrix result)
            => OrthoOffCenterRH(-width * 0.5f, width * 0.5f, -height * 0.5f, height * 0.5f, znear, zfar, out result);
        public static Matrix OrthoRH(float width, float height, float znear, float zfar) { OrthoRH(width, height, znear, zfar, out var r); return r; }

        public static void PerspectiveFovLH(float fov, float aspect, float znear, float zfar, out Matrix result)
        {
            float yScale = (float)(1.0 / Math.Tan(fov * 0.5f));
            float q = zfar / (zfar - znear);
            result = new Matrix();
            result.M11 = yScale / aspect;
            result.M22 = yScale;
            result.M33 = q;
            result.M34 = 1.0f;
            result.M43 = -q * znear;
        }
        public static Matrix PerspectiveFovLH(float fov, float aspect, float znear, float zfar) { PerspectiveFovLH(fov, aspect, znear, zfar, out var r); return r; }

        public static void PerspectiveFovRH(float fov, float aspect, float znear, float zfar, out Matrix result)
        {
            float yScale = (float)(1.0 / Math.Tan(fov * 0.5f));
            float q = zfar / (znear - zfar);
            result = new Matrix();
            result.M11 = yScale / aspect;
            result.M22 = yScale;
            result.M33 = q;
            result.M34 = -1.0f;
            result.M43 = q * znear;
        }
        public static Matrix PerspectiveFovRH(float fov, float aspect, float znear, float zfar) { PerspectiveFovRH(fov, aspect, znear, zfar, out var r); return r; }

        public static Matrix operator +(Matrix left, Matrix right) => Add(left, right);
        public static Matrix operator -(Matrix left, Matrix right) => Subtract(left, right);
        public static Matrix operator -(Matrix value) => Negate(value);
        public static Matrix operator *(Matrix left, Matrix right) => Multiply(left, right);
        public static Matrix operator *(Matrix left, float right) => Multiply(left, right);
        public static Matrix operator *(float left, Matrix right) => Multiply(right, left);
        public static bool operator ==(Matrix left, Matrix right) => left.Equals(right);
        public static bool operator !=(Matrix left, Matrix right) => !left.Equals(right);

#if XENKO
        /// <summary>
        /// The same matrix under the current name of the math (Stride.Core.Mathematics).
        /// </summary>
        public static implicit operator global::Stride.Core.Mathematics.Matrix(Matrix value) => new global::Stride.Core.Mathematics.Matrix(
            value.M11, value.M12, value.M13, value.M14, value.M21, value.M22, value.M23, value.M24,
            value.M31, value.M32, value.M33, value.M34, value.M41, value.M42, value.M43, value.M44);
#endif

        public override string ToString()
            => string.Format(CultureInfo.CurrentCulture, "[M11:{0} M12:{1} M13:{2} M14:{3}] [M21:{4} M22:{5} M23:{6} M24:{7}] [M31:{8} M32:{9} M33:{10} M34:{11}] [M41:{12} M42:{13} M43:{14} M44:{15}]",
                M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == null) return ToString();
            var a = ToArray();
            var s = new string[16];
            for (int i = 0; i < 16; i++) s[i] = a[i].ToString(format, formatProvider);
            return string.Format(formatProvider, "[M11:{0} M12:{1} M13:{2} M14:{3}] [M21:{4} M22:{5} M23:{6} M24:{7}] [M31:{8} M32:{9} M33:{10} M34:{11}] [M41:{12} M42:{13} M43:{14} M44:{15}]", s);
        }
        public override int GetHashCode()
        {
            unchecked
            {
                int h = 0;
                for (int i = 0; i < 16; i++) h = (h * 397) ^ this[i].GetHashCode();
                return h;
            }
        }
        public bool Equals(Matrix other)
        {
            for (int i = 0; i < 16; i++)
                if (!MathUtil.NearEqual(this[i], other[i])) return false;
            return true;
        }
        public override bool Equals(object value) => value is Matrix m && Equals(m);
    }
}
