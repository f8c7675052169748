// Replacement for the csDelaunay library: the Voronoi diagram of a set of sites clipped to a rectangle (cells by half-plane clipping).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A 2D point with value equality, usable as a dictionary key (global namespace, as the callers expect).</summary>
public struct Vector2f : IEquatable<Vector2f>
{
    public float x;
    public float y;

    public Vector2f(float x, float y) { this.x = x; this.y = y; }

    public bool Equals(Vector2f other) { return x == other.x && y == other.y; }
    public override bool Equals(object obj) { return obj is Vector2f v && Equals(v); }
    public override int GetHashCode() { return HashCode.Combine(x, y); }
    public static bool operator ==(Vector2f a, Vector2f b) { return a.Equals(b); }
    public static bool operator !=(Vector2f a, Vector2f b) { return !a.Equals(b); }
    public override string ToString() { return "(" + x + ", " + y + ")"; }
}

namespace csDelaunay
{
    public enum LR { LEFT, RIGHT }

    public struct Rectf
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rectf(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }
    }

    public class Site
    {
        private readonly Vector2f coord;
        private readonly List<Edge> edges = new List<Edge>();

        internal Site(Vector2f coord) { this.coord = coord; }

        public Vector2f Coord { get { return coord; } }

        /// <summary>The edges this site's cell shares with its neighbouring sites' cells.</summary>
        public List<Edge> Edges { get { return edges; } }
    }

    public class Edge
    {
        private readonly Dictionary<LR, Vector2f> clippedEnds;

        /// <summary>Fence object the game shows along this edge (set by the game, null when none).</summary>
        public GameObject fence;

        internal Edge(Vector2f a, Vector2f b)
        {
            clippedEnds = new Dictionary<LR, Vector2f> { { LR.LEFT, a }, { LR.RIGHT, b } };
        }

        /// <summary>The two ends of the edge clipped to the diagram's bounds.</summary>
        public Dictionary<LR, Vector2f> ClippedEnds { get { return clippedEnds; } }
    }

    public class Voronoi
    {
        private const double Epsilon = 1e-9;

        private readonly List<Edge> edges = new List<Edge>();
        private readonly Dictionary<Vector2f, Site> sitesIndexedByLocation = new Dictionary<Vector2f, Site>();

        public List<Edge> Edges { get { return edges; } }
        public Dictionary<Vector2f, Site> SitesIndexedByLocation { get { return sitesIndexedByLocation; } }

        public Voronoi(List<Vector2f> points, Rectf plotBounds)
        {
            // One site per distinct location.
            List<Site> sites = new List<Site>();
            foreach (Vector2f p in points)
            {
                if (sitesIndexedByLocation.ContainsKey(p)) continue;
                Site site = new Site(p);
                sitesIndexedByLocation[p] = site;
                sites.Add(site);
            }

            int n = sites.Count;
            // For each site, the cell polygon and, per polygon side, the index of the neighbour site that made it (-1: bounds).
            List<double[]>[] cells = new List<double[]>[n];
            List<int>[] labels = new List<int>[n];
            for (int i = 0; i < n; i++)
            {
                BuildCell(sites, i, plotBounds, out cells[i], out labels[i]);
            }

            // Each shared side becomes one edge, listed once here and in both sites' Edges.
            Dictionary<long, Edge> byPair = new Dictionary<long, Edge>();
            for (int i = 0; i < n; i++)
            {
                List<double[]> poly = cells[i];
                for (int k = 0; k < poly.Count; k++)
                {
                    int j = labels[i][k];
                    if (j < 0) continue;
                    double[] a = poly[k];
                    double[] b = poly[(k + 1) % poly.Count];
                    Vector2f sa = Snap(a), sb = Snap(b);
                    if (sa == sb) continue; // a side too short to be an edge
                    long key = (long)Math.Min(i, j) * n + Math.Max(i, j);
                    Edge edge;
                    if (!byPair.TryGetValue(key, out edge))
                    {
                        edge = new Edge(sa, sb);
                        byPair[key] = edge;
                        edges.Add(edge);
                        sites[i].Edges.Add(edge);
                        sites[j].Edges.Add(edge);
                    }
                }
            }
        }

        // Bounds rectangle clipped by the half-plane "closer to site i than to site j" for every other site j.
        private static void BuildCell(List<Site> sites, int i, Rectf r, out List<double[]> poly, out List<int> labels)
        {
            double x0 = r.x, y0 = r.y, x1 = (double)r.x + r.width, y1 = (double)r.y + r.height;
            poly = new List<double[]> { new[] { x0, y0 }, new[] { x1, y0 }, new[] { x1, y1 }, new[] { x0, y1 } };
            labels = new List<int> { -1, -1, -1, -1 };

            double px = sites[i].Coord.x, py = sites[i].Coord.y;
            for (int j = 0; j < sites.Count && poly.Count > 0; j++)
            {
                if (j == i) continue;
                double qx = sites[j].Coord.x, qy = sites[j].Coord.y;
                // Inside when (v - m) . (q - p) <= 0, m the midpoint of p and q.
                double nx = qx - px, ny = qy - py;
                double mx = (px + qx) / 2, my = (py + qy) / 2;
                double scale = Math.Sqrt(nx * nx + ny * ny);
                nx /= scale; ny /= scale;

                List<double[]> outPoly = new List<double[]>();
                List<int> outLabels = new List<int>();
                int count = poly.Count;
                for (int k = 0; k < count; k++)
                {
                    double[] a = poly[k];
                    double[] b = poly[(k + 1) % count];
                    double da = (a[0] - mx) * nx + (a[1] - my) * ny;
                    double db = (b[0] - mx) * nx + (b[1] - my) * ny;
                    bool aIn = da <= Epsilon, bIn = db <= Epsilon;
                    if (aIn)
                    {
                        outPoly.Add(a);
                        outLabels.Add(labels[k]);
                        if (!bIn)
                        {
                            outPoly.Add(Intersect(a, b, da, db));
                            outLabels.Add(j);
                        }
                    }
                    else if (bIn)
                    {
                        outPoly.Add(Intersect(a, b, da, db));
                        outLabels.Add(labels[k]);
                    }
                }
                RemoveDuplicates(outPoly, outLabels);
                poly = outPoly;
                labels = outLabels;
            }
        }

        // Ends are rounded to 1/1024 so that float noise in the input sites (mirror images made in float) still puts a
        // border edge exactly on the border line (e.g. 75.0000076 -> 75), as the callers compare ends with exact values,
        // and so that the near-zero edges that noise makes where four sites are almost cocircular vanish.
        private static Vector2f Snap(double[] p)
        {
            const double grid = 1024;
            return new Vector2f((float)(Math.Round(p[0] * grid) / grid), (float)(Math.Round(p[1] * grid) / grid));
        }

        private static double[] Intersect(double[] a, double[] b, double da, double db)
        {
            double t = da / (da - db);
            return new[] { a[0] + (b[0] - a[0]) * t, a[1] + (b[1] - a[1]) * t };
        }

        // Drops zero-length sides (a vertex equal to the next one); the side before it then reaches the next vertex.
        private static void RemoveDuplicates(List<double[]> poly, List<int> labels)
        {
            for (int k = poly.Count - 1; k >= 0 && poly.Count > 1; k--)
            {
                int next = (k + 1) % poly.Count;
                double dx = poly[next][0] - poly[k][0], dy = poly[next][1] - poly[k][1];
                if (dx * dx + dy * dy < Epsilon * Epsilon)
                {
                    poly.RemoveAt(k);
                    labels.RemoveAt(k);
                }
            }
            if (poly.Count < 3)
            {
                poly.Clear();
                labels.Clear();
            }
        }
    }
}
