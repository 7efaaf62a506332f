/*
 * On Start, finds the EnemyStates on its parent object. Its per-frame update does nothing.
 */
using UnityEngine;

namespace FPSRetroKit
{
    public class Vision : MonoBehaviour
    {
        public Enemy enemyScript;
        public EnemyStates enemyStates;
        private Vector3 destination;

        void Start()
        {
            enemyStates = transform.parent.GetComponent<EnemyStates>();
        }

        void Update()
        {
        }
    }
}
