/*
 * Callbacks the search relies on: arc cost and passability, a heuristic estimate toward a goal
 * position, optional reachability filters, and a goal predicate for searches without a fixed goal
 * node.
 */
namespace JalnoRix.AStar
{
    public interface Link
    {
        float GetDistance();

        bool IsReachable();
    }

    public interface HeuristicCostCalculator<T>
    {
        float ComputeCost(T start, T goal);
    }

    public interface Reachability<T>
    {
        bool IsReachable(T position);
            
        bool IsReachable(T from, T to);
            
        bool IsDestinationReachable(T start, T destination);

        float GetWeight(T start, T destination);
    }

    public interface GoalIdentifier<T>
    {
        bool IsGoal(T position);
    }
}
