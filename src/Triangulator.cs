using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Triangulación de un polígono simple por recorte de orejas (ear clipping). Los triángulos
/// conservan el sentido de giro de los vértices de entrada.
/// </summary>
public static class Triangulator {
    public static int[] Triangulate(Vector2[] points) {
        List<int> triangles = new List<int>();
        if (points.Length < 3) {
            return triangles.ToArray();
        }

        List<int> polygon = new List<int>();
        for (int i = 0; i < points.Length; i++) {
            polygon.Add(i);
        }
        // Área con signo: positiva si los vértices van en sentido antihorario.
        bool counterClockwise = SignedArea(points) > 0f;

        while (polygon.Count > 3) {
            int ear = 0;
            for (int i = 0; i < polygon.Count; i++) {
                if (IsEar(points, polygon, i, counterClockwise)) {
                    ear = i;
                    break;
                }
            }
            // Si no hay oreja (puntos alineados o casi) se recorta el primero igualmente, para
            // que el bucle siempre termine.
            int count = polygon.Count;
            triangles.Add(polygon[(ear + count - 1) % count]);
            triangles.Add(polygon[ear]);
            triangles.Add(polygon[(ear + 1) % count]);
            polygon.RemoveAt(ear);
        }
        triangles.Add(polygon[0]);
        triangles.Add(polygon[1]);
        triangles.Add(polygon[2]);

        return triangles.ToArray();
    }

    private static float SignedArea(Vector2[] points) {
        float area = 0f;
        for (int i = 0; i < points.Length; i++) {
            Vector2 a = points[i];
            Vector2 b = points[(i + 1) % points.Length];
            area += a.x * b.y - b.x * a.y;
        }
        return area * 0.5f;
    }

    private static float Cross(Vector2 o, Vector2 a, Vector2 b) {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }

    private static bool IsEar(Vector2[] points, List<int> polygon, int i, bool counterClockwise) {
        int count = polygon.Count;
        Vector2 prev = points[polygon[(i + count - 1) % count]];
        Vector2 cur = points[polygon[i]];
        Vector2 next = points[polygon[(i + 1) % count]];

        // El vértice tiene que ser convexo en el sentido de giro del polígono.
        float cross = Cross(prev, cur, next);
        if (counterClockwise ? cross <= 0f : cross >= 0f) {
            return false;
        }

        // Ningún otro vértice puede quedar dentro del triángulo.
        for (int j = 0; j < count; j++) {
            if (j == i || j == (i + count - 1) % count || j == (i + 1) % count) {
                continue;
            }
            if (InsideTriangle(points[polygon[j]], prev, cur, next)) {
                return false;
            }
        }
        return true;
    }

    private static bool InsideTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c) {
        float d1 = Cross(a, b, p);
        float d2 = Cross(b, c, p);
        float d3 = Cross(c, a, p);
        bool hasNegative = d1 < 0f || d2 < 0f || d3 < 0f;
        bool hasPositive = d1 > 0f || d2 > 0f || d3 > 0f;
        return !(hasNegative && hasPositive);
    }
}
