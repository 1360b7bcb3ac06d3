using System.Collections.Generic;
using UnityEngine;

public class Curve
{
    public List<CurvePoint> points;

    // CurvePoint Defines a single point in our Curve.
    public struct CurvePoint
    {
        private Vector3 m_point;
        public Vector3 handle_Next;
        public Vector3 handle_Prev;

        public Vector3 point { readonly get => m_point; private set => m_point = value; }

        public CurvePoint(Vector3 point, Vector3 handle_Next, Vector3 handle_Prev)
        {
            this.point = point;
            this.handle_Next = handle_Next;
            this.handle_Prev = handle_Prev;
        }
    }

    // Methods to help us view the curve in the world space.
    public void DrawPoints()
    {
        foreach (var cp in points)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(cp.point, 0.25f);
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(cp.handle_Next, 0.1f);
            Gizmos.DrawLine(cp.point, cp.handle_Next);

            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(cp.handle_Prev, 0.1f);
            Gizmos.DrawLine(cp.point, cp.handle_Prev);
        }
    }

    public void DrawCurve(float resolution = 100)
    {
        Gizmos.color = Color.red;
        var resInverse = 1.0f / resolution;
        float pointOne, pointTwo;
        pointOne = 0.0f;
        while (pointOne < 1)
        {
            var curvePointOne = Evaluate(pointOne);
            var curvePointTwo = Evaluate(pointOne + resInverse);
            Gizmos.DrawLine(curvePointOne, curvePointTwo);
            pointOne += resInverse;
        }
    }

    public void DrawForwardVectors(float resolution = 100)
    {
        Gizmos.color = Color.blue;
        var resInverse = 1.0f / resolution;
        float t;
        t = 0.0f;
        while (t < 1)
        {
            var curvePointOne = Evaluate(t);
            var tangentAtPointOne = GetForwardAtEvaluationTime(t);
            Gizmos.DrawLine(curvePointOne, curvePointOne + tangentAtPointOne);
            t += resInverse;
        }
    }

    // Evaluates the derivative of the curve segment at the given percentage.
    public Vector3 GetVelocityAtEvaluationTime(float percent)
    {
        /// Handle or validate the data in our curve
        if (points.Count == 0)
            return Vector3.zero;
        else if (percent >= 1)
            return points[points.Count - 1].point;
        else if (percent <= 0)
            return points[0].point;

        var p0Index = Mathf.FloorToInt((points.Count - 1) * percent);

        CurvePoint p0 = this.points[p0Index];
        CurvePoint p3 = this.points[p0Index + 1];
        Vector3 p1 = p0.handle_Next;
        Vector3 p2 = p3.handle_Prev;
        var t = (percent * (this.points.Count - 1)) - p0Index;
        var t1 = 1 - t;

        return 3f * t1 * t1 * (p1 - p0.point) + 6f * t1 * t * (p2 - p1) + 3f * t * t * (p3.point - p2);
    }

    // We can calculate the normalized vector describing the forward direction at t
    //  by evaluating the curve at the next time tick and finding the difference in points @ T(1) and T(0)
    // Since we increment our percentage by a capped value of 0.01, we should avoid edge cases where our T goes outside of the bounds (>1.0f) by bounding our
    //  percent by subtracting the T by our error tolerance == K (0.01)
    // For the second scenario, we simply need to revert back to our starting position if our time increment goes beyond the bounds of 1.0.
    public Vector3 GetForwardAtEvaluationTime(float percent)
    {
        float errorTolerance = 0.01f;
        Vector3 slopeVector = Vector3.zero;
        if ((percent + errorTolerance) <= 1.0f)
        {
            slopeVector = Evaluate(percent + errorTolerance) - Evaluate(percent);
        }
        else
        {
            slopeVector = Evaluate(1.0f) - Evaluate(1.0f - errorTolerance);
        }
        return slopeVector.normalized;
    }

    // Evaluate the cubic Bezier segment at percentage t
    public Vector3 Evaluate(float percent)
    {
        /// Handle or validate the data in our curve
        if (points.Count == 0)
            return Vector3.zero;
        else if (percent >= 1)
            return points[points.Count - 1].point;
        else if (percent <= 0)
            return points[0].point;

        var p0Index = Mathf.FloorToInt((points.Count - 1) * percent);

        CurvePoint p0 = this.points[p0Index];
        CurvePoint p3 = this.points[p0Index + 1];
        Vector3 p1 = p0.handle_Next;
        Vector3 p2 = p3.handle_Prev;
        var t = (percent * (this.points.Count - 1)) - p0Index;
        var t1 = 1 - t;

        return (t1 * t1 * t1) * p0.point + 3 * t1 * t1 * t * p1 + 3 * t1 * t * t * p2 + (t * t * t) * p3.point ;
    }
}
