/*
 * Base class for the HFire condition tasks. On awake it finds the AI agent on the tree's object or
 * its children and keeps it in _aiAgent, which the derived checks read; by default it succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace Ixvovik
{
    public class HConditional : Conditional
    {
        public string _name;

        protected Ixvovik.AIBehaviorAgent _aiAgent;


        public override void OnAwake()
        {
            _aiAgent = transform.GetComponentInChildren<Ixvovik.AIBehaviorAgent>();
        }

        // Use this for initialization
        public override void OnStart()
        {
       
        }

        // Update is called once per frame
        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
              
        }
    }
}
