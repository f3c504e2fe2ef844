// Stand-in for UnityEngine.Collider2D, BoxCollider2D and CircleCollider2D (engine, not rebuilt): see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Shape data; Physics2DWorld reads it every fixed step, so changes at run time take effect.
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        [NonSerialized] internal int id;
        [NonSerialized] internal bool live;
        [NonSerialized] internal Shape2D shape;
        [NonSerialized] internal Rigidbody2D body;
        [NonSerialized] internal bool inGrid;
        [NonSerialized] internal bool big;
        [NonSerialized] internal int gx0, gy0, gx1, gy1;
        [NonSerialized] internal int mark;
        [NonSerialized] internal HashSet<Collider2D> ignored;
        [NonSerialized] internal int still;
        [NonSerialized] internal bool resting;
        [NonSerialized] internal RestState rest;

        public Collider2D()
        {
            Physics2DWorld.Add(this);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }
}
