namespace _CoreLibBasics_._3D.Transform
{
    using Matrix = global::Xenko.Core.Mathematics.Matrix;
    using Vector3 = global::Xenko.Core.Mathematics.Vector3;

    /// <summary>
    /// 3D transformations of the older generation (Xenko math, row vectors): each one is applied
    /// after the input (Input * Transformation). Rotations are in cycles (1 = a full turn), about
    /// X (pitch), Y (yaw) and Z (roll), applied roll, pitch, yaw.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        static Matrix Rotation(Vector3 rotation)
        {
            const float cycle = (float)(2 * global::System.Math.PI);
            return Matrix.RotationZ(rotation.Z * cycle) * Matrix.RotationX(rotation.X * cycle) * Matrix.RotationY(rotation.Y * cycle);
        }

        public static Matrix Translate(Matrix Input_In, Vector3 Translation_In) => Input_In * Matrix.Translation(Translation_In);

        public static Matrix Scale(Matrix Input_In, Vector3 Scaling_In) => Input_In * Matrix.Scaling(Scaling_In);

        public static Matrix Rotate(Matrix Input_In, Vector3 Rotation_In) => Input_In * Rotation(Rotation_In);

        /// <summary>
        /// Scales about the center instead of the origin.
        /// </summary>
        public static Matrix Scale_Center(Matrix Input_In, Vector3 Scaling_In, Vector3 Center_In)
            => Input_In * Matrix.Translation(-Center_In) * Matrix.Scaling(Scaling_In) * Matrix.Translation(Center_In);

        /// <summary>
        /// Rotates about the center instead of the origin.
        /// </summary>
        public static Matrix Rotate_Center(Matrix Input_In, Vector3 Rotation_In, Vector3 Center_In)
            => Input_In * Matrix.Translation(-Center_In) * Rotation(Rotation_In) * Matrix.Translation(Center_In);

        /// <summary>
        /// Scaling, then rotation, then translation.
        /// </summary>
        public static Matrix TransformSRT(Matrix Input_In, Vector3 Scaling_In, Vector3 Rotation_In, Vector3 Translation_In)
            => Input_In * Matrix.Scaling(Scaling_In) * Rotation(Rotation_In) * Matrix.Translation(Translation_In);

        /// <summary>
        /// Scaling and rotation about the center, then translation.
        /// </summary>
        public static Matrix TransformSRT_Center(Matrix Input_In, Vector3 Scaling_In, Vector3 Rotation_In, Vector3 Translation_In, Vector3 Center_In)
            => Input_In * Matrix.Translation(-Center_In) * Matrix.Scaling(Scaling_In) * Rotation(Rotation_In) * Matrix.Translation(Center_In) * Matrix.Translation(Translation_In);
    }
}
