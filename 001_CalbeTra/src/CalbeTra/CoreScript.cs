/*
 * Base for per-frame scripts that Core finds, creates and updates.
 */
using GTA;

namespace CalbeTra
{
    public class CoreScript
    {
        public bool Active { get; set; } 

        public virtual void Update(float dt)
        { 
        }
    }
}
