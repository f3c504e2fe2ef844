// Stand-in for the 2D physics simulation behind Collider2D, Rigidbody2D and Physics2D (engine, not rebuilt): see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A collider's world shape: a circle (c, r) or an oriented box (c, unit axes u and v, half extents hx and hy).
    internal struct Shape2D
    {
        internal bool circle;
        internal float cx, cy, ux, uy, vx, vy, hx, hy, r;
        internal float minX, minY, maxX, maxY;

        internal Shape2D Moved(float dx, float dy)
        {
            Shape2D s = this;
            s.cx += dx; s.cy += dy; s.minX += dx; s.maxX += dx; s.minY += dy; s.maxY += dy;
            return s;
        }
    }

    internal struct RestState
    {
        internal Transform self, parent;
        internal Vector3 pos, scl;
        internal Quaternion rot;
        internal Vector2 offset, size;
        internal bool enabled, active;
    }

    // Runs in the fixed step: moves bodies by velocity, finds trigger contacts, sends OnTriggerEnter2D/OnTriggerExit2D.
    // A uniform grid of world bounds serves the contacts, the casts and the "Block" checks.
    internal static class Physics2DWorld
    {
        const float CellSize = 32f;
        const float Skin = 1e-3f;
        const int MaxCells = 4096;
        const int RestAfter = 10;
        const int VerifyEvery = 16;

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly Dictionary<long, List<Collider2D>> grid = new Dictionary<long, List<Collider2D>>();
        static readonly List<Collider2D> triggers = new List<Collider2D>();
        static readonly List<Collider2D> bigColliders = new List<Collider2D>();
        static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> found = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        static int nextId;
        static int mark;
        static int refreshes;
        static readonly List<Collider2D> added = new List<Collider2D>();
        static int refreshedFrame = -1;
        static int refreshedStep = -1;

        static Physics2DWorld()
        {
            EngineHost.FixedStep += Step;
        }

        internal static void Add(Collider2D c)
        {
            c.id = ++nextId;
            colliders.Add(c);
            added.Add(c);
        }

        internal static void Add(Rigidbody2D body)
        {
            bodies.Add(body);
        }

        /// <summary>
        /// Only trigger enter and exit messages come from here: unlike Unity, there is no
        /// OnTriggerStay2D, and no OnCollisionEnter2D, OnCollisionStay2D or OnCollisionExit2D for
        /// solid contacts.
        /// </summary>
        static void Step()
        {
            Refresh();
            MoveBodies();
            FindContacts();
            List<KeyValuePair<Collider2D, Collider2D>> exits = new List<KeyValuePair<Collider2D, Collider2D>>();
            List<KeyValuePair<Collider2D, Collider2D>> enters = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>> p in contacts)
            {
                if (!found.ContainsKey(p.Key))
                {
                    exits.Add(p.Value);
                }
            }
            foreach (KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>> p in found)
            {
                if (!contacts.ContainsKey(p.Key))
                {
                    enters.Add(p.Value);
                }
            }
            Dictionary<long, KeyValuePair<Collider2D, Collider2D>> swap = contacts;
            contacts = found;
            found = swap;
            found.Clear();
            foreach (KeyValuePair<Collider2D, Collider2D> p in exits)
            {
                Send(p.Key, p.Value, "OnTriggerExit2D");
                Send(p.Value, p.Key, "OnTriggerExit2D");
            }
            foreach (KeyValuePair<Collider2D, Collider2D> p in enters)
            {
                Send(p.Key, p.Value, "OnTriggerEnter2D");
                Send(p.Value, p.Key, "OnTriggerEnter2D");
            }
        }

        // The message goes to every script on the receiver's object, disabled ones included, as in the engine.
        static void Send(Collider2D receiver, Collider2D other, string message)
        {
            if (receiver.destroyed || ReferenceEquals(receiver.go, null) || receiver.go.destroyed || !receiver.go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in receiver.go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!ReferenceEquals(mb, null) && !mb.destroyed && mb.awoken)
                {
                    mb.Dispatch(message, typeof(Collider2D), other);
                }
            }
        }

        // Before a query: a full refresh once per frame and fixed step; colliders added since are computed alone.
        internal static void EnsureFresh()
        {
            if (refreshedFrame != Time.frameCount || refreshedStep != EngineHost.fixedSteps)
            {
                Refresh();
                return;
            }
            foreach (Collider2D c in added)
            {
                if (!c.destroyed && !ReferenceEquals(c.go, null) && !c.go.isPrefab && !c.go.destroyed)
                {
                    Update(c);
                }
            }
            added.Clear();
        }

        // Recomputes the colliders' world shapes and grid cells; drops destroyed and prefab colliders. A collider without
        // a body that kept its shape for RestAfter refreshes rests: it is recomputed when its own object, transform or
        // shape data change, and in any case every VerifyEvery refreshes.
        static void Refresh()
        {
            added.Clear();
            refreshedFrame = Time.frameCount;
            refreshedStep = EngineHost.fixedSteps;
            refreshes++;
            triggers.Clear();
            int keep = 0;
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                if (c.destroyed || (!ReferenceEquals(c.go, null) && (c.go.isPrefab || c.go.destroyed)))
                {
                    c.live = false;
                    Unlist(c);
                    continue;
                }
                colliders[keep++] = c;
                if (ReferenceEquals(c.go, null) || (c.resting && (c.id + refreshes) % VerifyEvery != 0 && Same(c)))
                {
                    continue;
                }
                Update(c);
                if (c.live && c.isTrigger)
                {
                    triggers.Add(c);
                }
            }
            colliders.RemoveRange(keep, colliders.Count - keep);
        }

        static void Update(Collider2D c)
        {
            Shape2D old = c.shape;
            bool was = c.live;
            c.live = Compute(c, out c.shape, out c.body);
            if (c.live)
            {
                List(c);
            }
            else
            {
                Unlist(c);
            }
            bool still = c.live && was && !c.isTrigger && ReferenceEquals(c.body, null) && SameShape(ref old, ref c.shape);
            c.still = still ? c.still + 1 : 0;
            c.resting = c.still >= RestAfter;
            if (c.resting)
            {
                Transform t = c.go.transform;
                c.rest = new RestState { self = t, parent = t.parentT, pos = t.localPos, rot = t.localRot, scl = t.localScl, offset = c.offset, size = Size(c), enabled = c.enabledValue, active = c.go.activeInHierarchy };
            }
        }

        static Vector2 Size(Collider2D c)
        {
            BoxCollider2D box = c as BoxCollider2D;
            return box != null ? box.size : new Vector2(((CircleCollider2D)c).radius, 0f);
        }

        static bool Same(Collider2D c)
        {
            Transform t = c.go.transform;
            RestState r = c.rest;
            return ReferenceEquals(t, r.self) && ReferenceEquals(t.parentT, r.parent) && c.enabledValue == r.enabled && c.go.activeInHierarchy == r.active && !c.isTrigger
                && Same(t.localPos, r.pos) && Same(t.localScl, r.scl) && t.localRot.x == r.rot.x && t.localRot.y == r.rot.y && t.localRot.z == r.rot.z && t.localRot.w == r.rot.w
                && Same(c.offset, r.offset) && Same(Size(c), r.size);
        }

        static bool Same(Vector3 a, Vector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        static bool SameShape(ref Shape2D a, ref Shape2D b)
        {
            return a.circle == b.circle && a.cx == b.cx && a.cy == b.cy && a.ux == b.ux && a.uy == b.uy && a.vx == b.vx && a.vy == b.vy && a.hx == b.hx && a.hy == b.hy && a.r == b.r;
        }

        static int Cell(float v)
        {
            return (int)Math.Floor(v / CellSize);
        }

        static long Key(int x, int y)
        {
            return ((long)x << 32) ^ (uint)y;
        }

        static void List(Collider2D c)
        {
            int x0 = Cell(c.shape.minX), y0 = Cell(c.shape.minY), x1 = Cell(c.shape.maxX), y1 = Cell(c.shape.maxY);
            bool big = (long)(x1 - x0 + 1) * (y1 - y0 + 1) > MaxCells;
            if (c.inGrid && (big ? c.big : (!c.big && x0 == c.gx0 && y0 == c.gy0 && x1 == c.gx1 && y1 == c.gy1)))
            {
                return;
            }
            Unlist(c);
            c.inGrid = true;
            c.big = big;
            if (big)
            {
                bigColliders.Add(c);
                return;
            }
            c.gx0 = x0; c.gy0 = y0; c.gx1 = x1; c.gy1 = y1;
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    List<Collider2D> cell;
                    if (!grid.TryGetValue(Key(x, y), out cell))
                    {
                        cell = new List<Collider2D>();
                        grid[Key(x, y)] = cell;
                    }
                    cell.Add(c);
                }
            }
        }

        static void Unlist(Collider2D c)
        {
            if (!c.inGrid)
            {
                return;
            }
            c.inGrid = false;
            if (c.big)
            {
                bigColliders.Remove(c);
                return;
            }
            for (int x = c.gx0; x <= c.gx1; x++)
            {
                for (int y = c.gy0; y <= c.gy1; y++)
                {
                    List<Collider2D> cell;
                    if (grid.TryGetValue(Key(x, y), out cell))
                    {
                        cell.Remove(c);
                        if (cell.Count == 0)
                        {
                            grid.Remove(Key(x, y));
                        }
                    }
                }
            }
        }

        // Live colliders listed in the grid cells that meet the box, and the oversized ones.
        internal static List<Collider2D> Near(float minX, float minY, float maxX, float maxY)
        {
            List<Collider2D> list = new List<Collider2D>();
            int x0 = Cell(minX), y0 = Cell(minY), x1 = Cell(maxX), y1 = Cell(maxY);
            if ((long)(x1 - x0 + 1) * (y1 - y0 + 1) > grid.Count)
            {
                foreach (Collider2D c in colliders)
                {
                    if (c.live && !c.destroyed && c.enabledValue)
                    {
                        list.Add(c);
                    }
                }
                return list;
            }
            mark++;
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    List<Collider2D> cell;
                    if (grid.TryGetValue(Key(x, y), out cell))
                    {
                        foreach (Collider2D c in cell)
                        {
                            if (c.mark != mark && !c.destroyed && c.enabledValue)
                            {
                                c.mark = mark;
                                list.Add(c);
                            }
                        }
                    }
                }
            }
            foreach (Collider2D c in bigColliders)
            {
                if (!c.destroyed && c.enabledValue)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        static void FindContacts()
        {
            // Unlike Unity, which reports a trigger contact only when at least one collider of the
            // pair has a Rigidbody2D, this stub pairs a trigger with any nearby collider, with or
            // without bodies.
            found.Clear();
            foreach (Collider2D t in triggers)
            {
                foreach (Collider2D o in Near(t.shape.minX, t.shape.minY, t.shape.maxX, t.shape.maxY))
                {
                    if (ReferenceEquals(o, t) || ReferenceEquals(o.go, t.go))
                    {
                        continue;
                    }
                    Collider2D a = t.id < o.id ? t : o;
                    Collider2D b = t.id < o.id ? o : t;
                    long key = ((long)a.id << 32) | (uint)b.id;
                    if (found.ContainsKey(key) || (!ReferenceEquals(a.body, null) && ReferenceEquals(a.body, b.body)) || Physics2D.IsIgnored(a, b))
                    {
                        continue;
                    }
                    if (Overlap(ref t.shape, ref o.shape, 0f))
                    {
                        found[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    }
                }
            }
        }

        // Moves every dynamic body by its velocity (stopped by "Block" colliders) and applies drag.
        static void MoveBodies()
        {
            // Unlike Unity, no gravity or gravityScale is applied here: drag is the only thing
            // that changes a body's velocity, and bodies neither push nor bounce off one another.
            float dt = Time.fixedDeltaTime;
            int keep = 0;
            for (int i = 0; i < bodies.Count; i++)
            {
                Rigidbody2D b = bodies[i];
                if (b.destroyed || (!ReferenceEquals(b.go, null) && (b.go.isPrefab || b.go.destroyed)))
                {
                    continue;
                }
                bodies[keep++] = b;
                // Unity also moves a kinematic Rigidbody2D by its velocity, but this stub leaves
                // kinematic bodies where they are.
                if (ReferenceEquals(b.go, null) || b.isKinematic || !b.go.activeInHierarchy)
                {
                    continue;
                }
                Vector2 v = b.velocity;
                if (Math.Abs(v.x * dt) > 1e-5f || Math.Abs(v.y * dt) > 1e-5f)
                {
                    Vector2 d = BodyMove(b, new Vector2(v.x * dt, v.y * dt));
                    Vector3 p = b.transform.position;
                    b.transform.position = new Vector3(p.x + d.x, p.y + d.y, p.z);
                    foreach (Collider2D c in b.go.GetComponentsInChildren<Collider2D>())
                    {
                        Update(c);
                    }
                }
                b.velocity = v * (1f / (1f + dt * b.drag));
            }
            bodies.RemoveRange(keep, bodies.Count - keep);
        }

        // The part of a body's move that keeps its non-trigger colliders out of non-trigger "Block" colliders.
        internal static Vector2 BodyMove(Rigidbody2D body, Vector2 delta)
        {
            List<Shape2D> movers = new List<Shape2D>();
            List<Collider2D> own = new List<Collider2D>();
            foreach (Collider2D c in body.go.GetComponentsInChildren<Collider2D>())
            {
                Shape2D s;
                Rigidbody2D attached;
                if (!c.isTrigger && Compute(c, out s, out attached) && ReferenceEquals(attached, body))
                {
                    movers.Add(s);
                    own.Add(c);
                }
            }
            return Limit(movers, own, body, delta);
        }

        // The same for an object moved by CharacterController2D: its own colliders (a point without any).
        internal static Vector2 ControllerMove(GameObject go, Vector2 delta)
        {
            List<Shape2D> movers = new List<Shape2D>();
            List<Collider2D> own = new List<Collider2D>();
            Rigidbody2D body = null;
            foreach (Component c in go.components)
            {
                Collider2D col = c as Collider2D;
                Shape2D s;
                Rigidbody2D attached;
                if (!ReferenceEquals(col, null) && Compute(col, out s, out attached))
                {
                    movers.Add(s);
                    own.Add(col);
                    body = attached;
                }
            }
            if (movers.Count == 0)
            {
                Vector3 p = go.transform.position;
                movers.Add(new Shape2D { circle = true, cx = p.x, cy = p.y, minX = p.x, maxX = p.x, minY = p.y, maxY = p.y });
            }
            return Limit(movers, own, body, delta);
        }

        static Vector2 Limit(List<Shape2D> movers, List<Collider2D> own, Rigidbody2D body, Vector2 delta)
        {
            if (movers.Count == 0 || (delta.x == 0f && delta.y == 0f))
            {
                return delta;
            }
            EnsureFresh();
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue, step = float.MaxValue;
            foreach (Shape2D m in movers)
            {
                minX = Math.Min(minX, m.minX + Math.Min(0f, delta.x));
                minY = Math.Min(minY, m.minY + Math.Min(0f, delta.y));
                maxX = Math.Max(maxX, m.maxX + Math.Max(0f, delta.x));
                maxY = Math.Max(maxY, m.maxY + Math.Max(0f, delta.y));
                step = Math.Min(step, m.circle ? m.r : Math.Min(m.hx, m.hy));
            }
            List<Shape2D> blocks = new List<Shape2D>();
            foreach (Collider2D c in Near(minX, minY, maxX, maxY))
            {
                // Unity's solver stops a body at every non-trigger collider, but here only
                // colliders on an object tagged "Block" limit a move, and all others are passed
                // through.
                if (c.isTrigger || c.go.tag != "Block" || own.Contains(c) || (!ReferenceEquals(body, null) && ReferenceEquals(c.body, body)))
                {
                    continue;
                }
                bool skip = false;
                for (int i = 0; i < movers.Count && !skip; i++)
                {
                    Shape2D m = movers[i];
                    // Unlike Unity, which pushes overlapping colliders apart, a Block collider
                    // that a mover already overlaps by more than Skin is left out, so the mover
                    // can move out of it or through it.
                    skip = (i < own.Count && Physics2D.IsIgnored(own[i], c)) || Overlap(ref m, ref c.shape, Skin);
                }
                if (!skip)
                {
                    blocks.Add(c.shape);
                }
            }
            if (blocks.Count == 0)
            {
                return delta;
            }
            float length = (float)Math.Sqrt(delta.x * delta.x + delta.y * delta.y);
            int n = Math.Max(1, (int)Math.Ceiling(length / Math.Max(0.5f, step)));
            float sx = delta.x / n, sy = delta.y / n, x = 0f, y = 0f;
            for (int i = 0; i < n; i++)
            {
                x += Advance(movers, blocks, x, y, sx, true);
                y += Advance(movers, blocks, x, y, sy, false);
            }
            return new Vector2(x, y);
        }

        // How far along one axis the movers can go from (x, y): all of d, or the most a bisection finds free.
        static float Advance(List<Shape2D> movers, List<Shape2D> blocks, float x, float y, float d, bool alongX)
        {
            if (d == 0f || Free(movers, blocks, alongX ? x + d : x, alongX ? y : y + d))
            {
                return d;
            }
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 12; i++)
            {
                float mid = (lo + hi) * 0.5f;
                if (Free(movers, blocks, alongX ? x + d * mid : x, alongX ? y : y + d * mid))
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            return d * lo;
        }

        static bool Free(List<Shape2D> movers, List<Shape2D> blocks, float dx, float dy)
        {
            foreach (Shape2D m in movers)
            {
                Shape2D s = m.Moved(dx, dy);
                for (int i = 0; i < blocks.Count; i++)
                {
                    Shape2D b = blocks[i];
                    if (Overlap(ref s, ref b, Skin))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // World shape of a live collider (enabled, its object active in the hierarchy) and the nearest Rigidbody2D above it.
        internal static bool Compute(Collider2D c, out Shape2D s, out Rigidbody2D body)
        {
            s = default(Shape2D);
            body = null;
            if (!c.enabledValue || c.destroyed || ReferenceEquals(c.go, null))
            {
                return false;
            }
            float a = 1f, b = 0f, cc = 0f, d = 1f, tx = 0f, ty = 0f;
            for (Transform t = c.go.transform; !ReferenceEquals(t, null); t = t.parentT)
            {
                if (!t.go.activeSelf)
                {
                    return false;
                }
                if (ReferenceEquals(body, null))
                {
                    foreach (Component k in t.go.components)
                    {
                        if (k is Rigidbody2D && !k.destroyed)
                        {
                            body = (Rigidbody2D)k;
                            break;
                        }
                    }
                }
                Quaternion q = t.localRot;
                Vector3 sc = t.localScl;
                float ra = 1f, rb = 0f, rc = 0f, rd = 1f;
                if (q.x != 0f || q.y != 0f || q.z != 0f)
                {
                    Vector3 ex = q * new Vector3(1f, 0f, 0f);
                    Vector3 ey = q * new Vector3(0f, 1f, 0f);
                    ra = ex.x; rc = ex.y; rb = ey.x; rd = ey.y;
                }
                float la = ra * sc.x, lb = rb * sc.y, lc = rc * sc.x, ld = rd * sc.y;
                float na = la * a + lb * cc, nb = la * b + lb * d, nc = lc * a + ld * cc, nd = lc * b + ld * d;
                float ntx = la * tx + lb * ty + t.localPos.x, nty = lc * tx + ld * ty + t.localPos.y;
                a = na; b = nb; cc = nc; d = nd; tx = ntx; ty = nty;
            }
            Vector2 off = c.offset;
            s.cx = a * off.x + b * off.y + tx;
            s.cy = cc * off.x + d * off.y + ty;
            float lu = (float)Math.Sqrt(a * a + cc * cc), lv = (float)Math.Sqrt(b * b + d * d);
            CircleCollider2D circle = c as CircleCollider2D;
            if (circle != null)
            {
                s.circle = true;
                s.r = Math.Abs(circle.radius) * Math.Max(lu, lv);
                s.minX = s.cx - s.r; s.maxX = s.cx + s.r; s.minY = s.cy - s.r; s.maxY = s.cy + s.r;
                return true;
            }
            Vector2 size = ((BoxCollider2D)c).size;
            s.ux = lu > 0f ? a / lu : 1f; s.uy = lu > 0f ? cc / lu : 0f;
            s.vx = lv > 0f ? b / lv : 0f; s.vy = lv > 0f ? d / lv : 1f;
            s.hx = Math.Abs(size.x) * 0.5f * lu;
            s.hy = Math.Abs(size.y) * 0.5f * lv;
            float ex2 = s.hx * Math.Abs(s.ux) + s.hy * Math.Abs(s.vx), ey2 = s.hx * Math.Abs(s.uy) + s.hy * Math.Abs(s.vy);
            s.minX = s.cx - ex2; s.maxX = s.cx + ex2; s.minY = s.cy - ey2; s.maxY = s.cy + ey2;
            return true;
        }

        // True when the shapes overlap by more than skin.
        internal static bool Overlap(ref Shape2D p, ref Shape2D q, float skin)
        {
            if (p.maxX <= q.minX + skin || q.maxX <= p.minX + skin || p.maxY <= q.minY + skin || q.maxY <= p.minY + skin)
            {
                return false;
            }
            if (p.circle && q.circle)
            {
                float dx = q.cx - p.cx, dy = q.cy - p.cy, r = p.r + q.r - skin;
                return r > 0f && dx * dx + dy * dy < r * r;
            }
            if (p.circle || q.circle)
            {
                Shape2D box = p.circle ? q : p;
                Shape2D ball = p.circle ? p : q;
                float dx = ball.cx - box.cx, dy = ball.cy - box.cy;
                float lx = dx * box.ux + dy * box.uy, ly = dx * box.vx + dy * box.vy;
                if (Math.Abs(lx) <= box.hx && Math.Abs(ly) <= box.hy)
                {
                    return ball.r + Math.Min(box.hx - Math.Abs(lx), box.hy - Math.Abs(ly)) > skin;
                }
                float ox = lx - Clamp(lx, box.hx), oy = ly - Clamp(ly, box.hy), rr = ball.r - skin;
                return rr > 0f && ox * ox + oy * oy < rr * rr;
            }
            return Separated(ref p, ref q, p.ux, p.uy, skin) && Separated(ref p, ref q, p.vx, p.vy, skin)
                && Separated(ref p, ref q, q.ux, q.uy, skin) && Separated(ref p, ref q, q.vx, q.vy, skin);
        }

        // True when the boxes' projections on axis n overlap by more than skin.
        static bool Separated(ref Shape2D p, ref Shape2D q, float nx, float ny, float skin)
        {
            float dist = Math.Abs((q.cx - p.cx) * nx + (q.cy - p.cy) * ny);
            float rp = p.hx * Math.Abs(p.ux * nx + p.uy * ny) + p.hy * Math.Abs(p.vx * nx + p.vy * ny);
            float rq = q.hx * Math.Abs(q.ux * nx + q.uy * ny) + q.hy * Math.Abs(q.vx * nx + q.vy * ny);
            return dist < rp + rq - skin;
        }

        static float Clamp(float v, float h)
        {
            return v < -h ? -h : (v > h ? h : v);
        }

        // Hits of a ray (radius 0) or a moving circle from origin along the unit direction, up to distance, sorted by distance.
        internal static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float radius, float distance, int layerMask)
        {
            EnsureFresh();
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = len > 0f ? direction.x / len : 0f, dy = len > 0f ? direction.y / len : 0f;
            // Unity accepts an infinite cast distance, but this stub cuts every cast off at 1e6
            // units.
            if (float.IsInfinity(distance) || distance > 1e6f)
            {
                distance = 1e6f;
            }
            float ex = origin.x + dx * distance, ey = origin.y + dy * distance;
            List<Collider2D> near = Near(Math.Min(origin.x, ex) - radius, Math.Min(origin.y, ey) - radius, Math.Max(origin.x, ex) + radius, Math.Max(origin.y, ey) + radius);
            foreach (Collider2D c in near)
            {
                if ((layerMask & (1 << c.go.layer)) == 0)
                {
                    continue;
                }
                float t = Hit(ref c.shape, origin.x, origin.y, dx, dy, radius);
                if (t < 0f || t > distance)
                {
                    continue;
                }
                float px = origin.x + dx * t, py = origin.y + dy * t;
                if (radius > 0f)
                {
                    Closest(ref c.shape, ref px, ref py);
                }
                hits.Add(new RaycastHit2D { collider = c, point = new Vector2(px, py), distance = t });
            }
            hits.Sort((h1, h2) => h1.distance.CompareTo(h2.distance));
            return hits;
        }

        // Distance along the ray at which a circle of radius r first touches the shape (0 if it starts inside), or -1.
        static float Hit(ref Shape2D s, float ox, float oy, float dx, float dy, float r)
        {
            if (s.circle)
            {
                return RayCircle(s.cx, s.cy, s.r + r, ox, oy, dx, dy);
            }
            float rx = ox - s.cx, ry = oy - s.cy;
            float lx = rx * s.ux + ry * s.uy, ly = rx * s.vx + ry * s.vy;
            float ldx = dx * s.ux + dy * s.uy, ldy = dx * s.vx + dy * s.vy;
            float best = Min(RayBox(lx, ly, ldx, ldy, s.hx + r, s.hy), RayBox(lx, ly, ldx, ldy, s.hx, s.hy + r));
            if (r > 0f)
            {
                for (int i = 0; i < 4; i++)
                {
                    float cx = (i & 1) == 0 ? -s.hx : s.hx, cy = (i & 2) == 0 ? -s.hy : s.hy;
                    best = Min(best, RayCircle(cx, cy, r, lx, ly, ldx, ldy));
                }
            }
            return best;
        }

        static float Min(float a, float b)
        {
            if (a < 0f)
            {
                return b;
            }
            return b < 0f ? a : Math.Min(a, b);
        }

        static float RayCircle(float cx, float cy, float r, float ox, float oy, float dx, float dy)
        {
            float mx = ox - cx, my = oy - cy;
            float c = mx * mx + my * my - r * r;
            if (c <= 0f)
            {
                return 0f;
            }
            float b = mx * dx + my * dy;
            float disc = b * b - c;
            if (b > 0f || disc < 0f)
            {
                return -1f;
            }
            return -b - (float)Math.Sqrt(disc);
        }

        static float RayBox(float ox, float oy, float dx, float dy, float hx, float hy)
        {
            float tmin = 0f, tmax = float.MaxValue;
            if (!Slab(ox, dx, hx, ref tmin, ref tmax) || !Slab(oy, dy, hy, ref tmin, ref tmax))
            {
                return -1f;
            }
            return tmin;
        }

        static bool Slab(float o, float d, float h, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                return Math.Abs(o) <= h;
            }
            float t1 = (-h - o) / d, t2 = (h - o) / d;
            if (t1 > t2)
            {
                float k = t1; t1 = t2; t2 = k;
            }
            tmin = Math.Max(tmin, t1);
            tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }

        // Moves (x, y) to the nearest point of the shape (unchanged if inside).
        static void Closest(ref Shape2D s, ref float x, ref float y)
        {
            float dx = x - s.cx, dy = y - s.cy;
            if (s.circle)
            {
                float l = (float)Math.Sqrt(dx * dx + dy * dy);
                if (l > s.r)
                {
                    x = s.cx + dx / l * s.r;
                    y = s.cy + dy / l * s.r;
                }
                return;
            }
            float lx = Clamp(dx * s.ux + dy * s.uy, s.hx), ly = Clamp(dx * s.vx + dy * s.vy, s.hy);
            x = s.cx + lx * s.ux + ly * s.vx;
            y = s.cy + lx * s.uy + ly * s.vy;
        }
    }
}
