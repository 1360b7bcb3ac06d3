/*
 * Builds a Curve whose points pass through the given positions in order. Each interior point gets
 * handles along the line from its next neighbour to its previous one, so the curve passes smoothly
 * through it. End points get zero-length handles. Fewer than two positions yield a curve with no
 * points.
 */
using System.Collections.Generic;
using UnityEngine;
public class CurveGenerator : MonoBehaviour
{
    public static Curve CreateCurve(Vector3[] positions, float handleValue)
    {
        Curve curve = new Curve();
        curve.points = new List<Curve.CurvePoint>();

        if (positions.Length > 1)
        {
            int i, j, k;
            i = 0;
            j = i - 1;
            k = i + 1;
            Vector3 curveAlignVector;
            Vector3 curveTangentOne;
            Vector3 curveTangentTwo;
            float distToTangentOne;
            float distToTangentTwo;

            while (i < positions.Length)
            {
                // The handle length scales with the distance to each neighbour; with handleValue
                // 0.5 and a neighbour 10 units away, that handle sits 5 units from the point.
                if (j >= 0 && k < positions.Length)
                {
                    curveAlignVector = (positions[j] - positions[k]).normalized;
                    distToTangentOne = Vector3.Distance(positions[k], positions[i]) * handleValue;
                    distToTangentTwo = Vector3.Distance(positions[j], positions[i]) * handleValue;
                }
                else if (j >= 0)
                {
                    curveAlignVector = Vector3.Cross(positions[j] - positions[i], Vector3.down).normalized;
                    // For the end points both distances are zero, so both handles coincide with
                    // the point whatever alignment vector was computed.
                    distToTangentOne = 0.0f;
                    distToTangentTwo = 0.0f;
                }
                else
                {
                    curveAlignVector = Vector3.Cross(positions[k] - positions[i], Vector3.down).normalized;
                    distToTangentOne = 0.0f;
                    distToTangentTwo = 0.0f;
                }
                // curveAlignVector points from the next position toward the previous one, so
                // subtracting it gives the outgoing handle and adding it gives the incoming one.
                curveTangentOne = positions[i] - curveAlignVector * distToTangentOne;
                curveTangentTwo = positions[i] + curveAlignVector * distToTangentTwo;

                curve.points.Add(new Curve.CurvePoint(positions[i], curveTangentOne, curveTangentTwo));

                ++i; ++j; ++k;
            }
        }
        return curve;
    }
}
