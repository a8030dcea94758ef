/// <summary>
/// Adds each timeDelta passed to Tick and fires OnTick once the total reaches TickTime.
/// </summary>
public class SimpleTickTimer
{
    public event System.Action OnTick;

    private float TickTime = 5;
    private float TickTimer = 0;

    public SimpleTickTimer(float tickTime, System.Action onTickHandler)
    {
        TickTime = tickTime;
        OnTick = onTickHandler;
    }

    public void Tick(float timeDelta)
    {
        TickTimer += timeDelta;
        if (TickTimer >= TickTime)
        {
            OnTick?.Invoke();
            // Resetting to zero drops the excess. With TickTime 240, a total of 240.03 fires once
            // and the next cycle starts from 0, not 0.03.
            TickTimer = 0;
        }
    }
}
