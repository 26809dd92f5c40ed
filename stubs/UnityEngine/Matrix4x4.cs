// Stands in for Unity's engine type UnityEngine.Matrix4x4 (the GUI matrix). GUI only translates,
// rotates and scales in the plane, so it keeps the matrix's 2D part: [a b tx; c d ty].
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        private float m_a, m_b, m_tx;
        private float m_c, m_d, m_ty;

        internal static Matrix4x4 identity
        {
            get { return new Matrix4x4 { m_a = 1f, m_d = 1f }; }
        }

        // A 2D transform: translate by (tx, ty), rotate by angle degrees, scale by (sx, sy).
        internal static Matrix4x4 Plane(float tx, float ty, float angle, float sx, float sy)
        {
            float rad = angle * ((float)Math.PI / 180f);
            float c = (float)Math.Cos(rad);
            float s = (float)Math.Sin(rad);
            return new Matrix4x4 { m_a = c * sx, m_b = -s * sy, m_tx = tx, m_c = s * sx, m_d = c * sy, m_ty = ty };
        }

        // The product p * q.
        internal static Matrix4x4 Multiply(Matrix4x4 p, Matrix4x4 q)
        {
            return new Matrix4x4
            {
                m_a = p.m_a * q.m_a + p.m_b * q.m_c,
                m_b = p.m_a * q.m_b + p.m_b * q.m_d,
                m_tx = p.m_a * q.m_tx + p.m_b * q.m_ty + p.m_tx,
                m_c = p.m_c * q.m_a + p.m_d * q.m_c,
                m_d = p.m_c * q.m_b + p.m_d * q.m_d,
                m_ty = p.m_c * q.m_tx + p.m_d * q.m_ty + p.m_ty,
            };
        }
    }
}
