// Stand-in for UnityEngine's 2D physics simulation (engine absent): each physics step moves the Rigidbody2Ds
// (solid colliders stop movement into other solid colliders along that axis, shove another body in the way along,
// and leave one they are inside without going deeper), then finds which colliders touch
// and sends OnTriggerEnter2D/Stay2D/Exit2D or OnCollisionEnter2D/Stay2D/Exit2D to both sides.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsWorld2D
    {
        // Solid colliders closer than this count as touching (a collision contact).
        internal const float ContactOffset = 0.01f;

        private sealed class Contact
        {
            public Collider2D a;
            public Collider2D b;
            public Rigidbody2D aBody;
            public Rigidbody2D bBody;
            public GameObject aObject;
            public GameObject bObject;
            public GameObject aBodyObject;
            public GameObject bBodyObject;
            public bool trigger;
        }

        private static bool s_Hooked;
        private static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        internal static void EnsureHooked()
        {
            if (s_Hooked)
            {
                return;
            }
            s_Hooked = true;
            Engine.PhysicsStep += Step;
            Engine.Resetting += Clear;
        }

        // A reset (tests) starts physics afresh, with no contacts.
        private static void Clear()
        {
            s_Contacts = new Dictionary<long, Contact>();
        }

        private static long PairKey(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            if (x > y)
            {
                int t = x;
                x = y;
                y = t;
            }
            return ((long)x << 32) | (uint)y;
        }

        internal static List<Collider2D> LiveColliders()
        {
            List<Collider2D> live = new List<Collider2D>();
            foreach (Collider2D collider in Engine.Objects<Collider2D>())
            {
                if (collider.IsLive())
                {
                    live.Add(collider);
                }
            }
            return live;
        }

        private static void Step()
        {
            // One physics step per frame, as long as the frame's game time: none while time is stopped.
            float dt = Time.deltaTime;
            if (dt <= 0f)
            {
                return;
            }
            List<Collider2D> colliders = LiveColliders();
            Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D collider in colliders)
            {
                bodyOf[collider] = collider.attachedRigidbody;
            }

            MoveBodies(dt, colliders, bodyOf);
            Dictionary<long, Contact> current = FindContacts(colliders, bodyOf);
            Dictionary<long, Contact> previous = s_Contacts;
            s_Contacts = current;
            SendMessages(previous, current);
        }

        private static void MoveBodies(float dt, List<Collider2D> colliders, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Rigidbody2D body in Engine.Objects<Rigidbody2D>())
            {
                if (body.IsLive())
                {
                    bodies.Add(body);
                }
            }

            foreach (Rigidbody2D body in bodies)
            {
                if (!body.IsLive())
                {
                    continue;
                }
                Vector2 delta = body.TakeStepDisplacement(dt);
                if (delta.x == 0f && delta.y == 0f)
                {
                    continue;
                }
                List<Collider2D> own = new List<Collider2D>();
                foreach (Collider2D collider in colliders)
                {
                    if (!collider.isTrigger && ReferenceEquals(bodyOf[collider], body))
                    {
                        own.Add(collider);
                    }
                }
                if (own.Count == 0)
                {
                    body.MoveBy(delta);
                    continue;
                }
                MoveAxis(body, 0, delta.x, own, colliders, bodyOf);
                MoveAxis(body, 1, delta.y, own, colliders, bodyOf);
            }
        }

        // Moves a body along one axis as far as its solid colliders can go without entering another solid
        // collider they were not already inside; a stopped body loses its velocity on that axis.
        private static void MoveAxis(Rigidbody2D body, int axis, float amount, List<Collider2D> own,
            List<Collider2D> colliders, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            if (amount == 0f)
            {
                return;
            }
            float allowed = amount;
            foreach (Collider2D mine in own)
            {
                Shape2D from = mine.WorldShape();
                foreach (Collider2D other in colliders)
                {
                    if (other.isTrigger || ReferenceEquals(bodyOf[other], body))
                    {
                        continue;
                    }
                    Shape2D obstacle = other.WorldShape();
                    if (Shape2D.Overlap(from, obstacle, 0f))
                    {
                        // Already inside: let it move so the two can come apart, but not deeper in, as the
                        // engine pushes overlapping solid bodies apart.
                        if (Depth(from.Moved(AxisVector(axis, allowed)), obstacle, axis) > Depth(from, obstacle, axis))
                        {
                            allowed = 0f;
                        }
                        continue;
                    }
                    if (!Shape2D.Overlap(from.Moved(AxisVector(axis, allowed)), obstacle, 0f))
                    {
                        continue;
                    }
                    float free = 0f;
                    float blocked = 1f;
                    for (int i = 0; i < 24; i++)
                    {
                        float mid = (free + blocked) * 0.5f;
                        if (Shape2D.Overlap(from.Moved(AxisVector(axis, allowed * mid)), obstacle, 0f))
                        {
                            blocked = mid;
                        }
                        else
                        {
                            free = mid;
                        }
                    }
                    Rigidbody2D shoved = bodyOf[other];
                    if (shoved == null)
                    {
                        allowed *= free;
                        continue;
                    }
                    // Bodies shove one another: the one in the way is carried on as far as it can go.
                    float start = Axis(shoved.position, axis);
                    MoveAxis(shoved, axis, allowed * (1f - free), colliders.FindAll(c => !c.isTrigger && ReferenceEquals(bodyOf[c], shoved)), colliders, bodyOf);
                    allowed = allowed * free + Axis(shoved.position, axis) - start;
                }
            }
            body.MoveBy(AxisVector(axis, allowed));
            if (Math.Abs(allowed) < Math.Abs(amount) * 0.999f)
            {
                body.StopAxis(axis);
            }
        }

        // How far two shapes' bounds overlap along one axis.
        private static float Depth(Shape2D a, Shape2D b, int axis)
        {
            return axis == 0
                ? Math.Min(a.Max.x, b.Max.x) - Math.Max(a.Min.x, b.Min.x)
                : Math.Min(a.Max.y, b.Max.y) - Math.Max(a.Min.y, b.Min.y);
        }

        private static float Axis(Vector2 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        private static Vector2 AxisVector(int axis, float amount)
        {
            return axis == 0 ? new Vector2(amount, 0f) : new Vector2(0f, amount);
        }

        // Pairs that touch this step: each collider moving with a body against every collider not on that body.
        // Trigger pairs must overlap; solid pairs count from within the contact offset.
        private static Dictionary<long, Contact> FindContacts(List<Collider2D> colliders,
            Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            Dictionary<long, Contact> found = new Dictionary<long, Contact>();
            int count = colliders.Count;
            Shape2D[] shapes = new Shape2D[count];
            int[] ids = new int[count];
            for (int i = 0; i < count; i++)
            {
                shapes[i] = colliders[i].WorldShape();
                ids[i] = colliders[i].GetInstanceID();
            }

            for (int i = 0; i < count; i++)
            {
                Collider2D a = colliders[i];
                Rigidbody2D aBody = bodyOf[a];
                if (aBody == null)
                {
                    continue;
                }
                for (int j = 0; j < count; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    Collider2D b = colliders[j];
                    Rigidbody2D bBody = bodyOf[b];
                    if (ReferenceEquals(aBody, bBody))
                    {
                        continue;
                    }
                    if (bBody != null && ids[j] < ids[i])
                    {
                        // Both move with bodies: the pair is handled from the collider with the smaller id.
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!Shape2D.Overlap(shapes[i], shapes[j], trigger ? 0f : ContactOffset))
                    {
                        continue;
                    }
                    Contact contact = new Contact();
                    contact.a = a;
                    contact.b = b;
                    contact.aBody = aBody;
                    contact.bBody = bBody;
                    contact.aObject = a.gameObject;
                    contact.bObject = b.gameObject;
                    contact.aBodyObject = aBody.gameObject;
                    contact.bBodyObject = bBody != null ? bBody.gameObject : null;
                    contact.trigger = trigger;
                    found[PairKey(a, b)] = contact;
                }
            }
            return found;
        }

        private static void SendMessages(Dictionary<long, Contact> previous, Dictionary<long, Contact> current)
        {
            foreach (KeyValuePair<long, Contact> entry in previous)
            {
                Contact now;
                if (!current.TryGetValue(entry.Key, out now) || now.trigger != entry.Value.trigger)
                {
                    SendBoth(entry.Value, "Exit");
                }
            }
            List<Contact> stays = new List<Contact>();
            foreach (KeyValuePair<long, Contact> entry in current)
            {
                Contact before;
                if (!previous.TryGetValue(entry.Key, out before) || before.trigger != entry.Value.trigger)
                {
                    SendBoth(entry.Value, "Enter");
                }
                else
                {
                    stays.Add(entry.Value);
                }
            }
            foreach (Contact contact in stays)
            {
                SendBoth(contact, "Stay");
            }
        }

        private static void SendBoth(Contact contact, string phase)
        {
            string message = (contact.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            object toA;
            object toB;
            if (contact.trigger)
            {
                toA = contact.b;
                toB = contact.a;
            }
            else
            {
                toA = new Collision2D(contact.b, contact.bBody);
                toB = new Collision2D(contact.a, contact.aBody);
            }
            SendTo(contact.aObject, contact.aBodyObject, message, toA);
            SendTo(contact.bObject, contact.bBodyObject, message, toB);
        }

        // Unity delivers to the collider's object and, when different, to the object of the body it moves with.
        private static void SendTo(GameObject colliderObject, GameObject bodyObject, string message, object argument)
        {
            if (colliderObject != null && colliderObject.activeInHierarchy)
            {
                Engine.Send(colliderObject, message, argument);
            }
            if (bodyObject != null && !ReferenceEquals(bodyObject, colliderObject) && bodyObject.activeInHierarchy)
            {
                Engine.Send(bodyObject, message, argument);
            }
        }
    }
}
