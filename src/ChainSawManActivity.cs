using System.Collections.Generic;

/// <summary>
/// BulbHead's idle activity. It builds the graph from the stats: seeing the player in front leads
/// to the chase, and the chase swings once the player is seen within attack trigger range.
/// </summary>
public class ChainSawManActivity : IEnemyAiActivity
{
    public IList<(ISensor, IEnemyAiActivity)> Transitions { get; }
    public IEnemyAiActivity Next { get; set; }

    public ChainSawManActivity(EnemyController enemy, BulbHeadStatsSo stats, BulbHeadAnimator animator)
    {
        var chase = new MoveToPlayerActivity(enemy);
        var attack = new MeleeAttackActivity(enemy, animator, stats.attackRange, stats.attackDamage, stats.attackDelayInSeconds)
        {
            Transitions = new List<(ISensor, IEnemyAiActivity)>(),
            // After the swing the chase goes on.
            Next = chase
        };
        chase.Transitions.Add((new CanSeePlayerSensor(enemy, stats.attackTriggerRange), attack));

        Transitions = new List<(ISensor, IEnemyAiActivity)>
        {
            (new CanSeePlayerInFrontSensor(enemy, stats.visionRange), chase)
        };
    }

    public IEnemyAiActivity OnFixedUpdate()
    {
        return this;
    }

    public IEnemyAiActivity OnUpdate()
    {
        this.CheckTransitions(out IEnemyAiActivity actionToTransitionTo);

        return actionToTransitionTo ?? this;
    }

    public void Reset()
    {

    }
}
