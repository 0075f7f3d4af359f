// Stand-in for the Unity ARKit plug-in's UnityARMatrixOps (device not available here).
namespace UnityEngine.XR.iOS
{
    /// <summary>Converts ARKit's right-handed poses to Unity's left-handed space by mirroring Z.</summary>
    public static class UnityARMatrixOps
    {
        public static Vector3 GetPosition(Matrix4x4 matrix)
        {
            Vector3 position = matrix.GetColumn(3);
            position.z = -position.z;
            return position;
        }

        public static Quaternion GetRotation(Matrix4x4 matrix)
        {
            // Mirrored rotation S*R*S with S = diag(1, 1, -1): its forward and up columns.
            Vector3 forward = new Vector3(-matrix.m02, -matrix.m12, matrix.m22);
            Vector3 up = new Vector3(matrix.m01, matrix.m11, -matrix.m21);
            return Quaternion.LookRotation(forward, up);
        }
    }
}
