/*
 * Enemy AI activity whose update calls return the next activity; also an animator toggle.
 */
using System.Collections.Generic;

public interface IEnemyAiActivity
{
    IList<(ISensor, IEnemyAiActivity)> Transitions { get; }
    IEnemyAiActivity Next { get; set; }
    
    IEnemyAiActivity OnFixedUpdate();
    IEnemyAiActivity OnUpdate();
    void Reset();
}

public interface IEnemyAnimator
{
    void SetEnabled(bool newEnabled);
}
