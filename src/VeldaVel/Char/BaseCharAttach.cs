/*
 * Base for character attachments; Attach, Detach and Update do nothing unless a subclass overrides
 * them.
 */
using UnityEngine;
using System;

namespace VeldaVel.Char
{
    public abstract class BaseCharAttach
    {
        public virtual void Attach(GameChar c)
        {
        }

        public virtual void Detach()
        {
        }

        public virtual void Update()
        {
        }
    }
}
