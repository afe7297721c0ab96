// Scripts of pooled objects: init() once when Pooled creates the object, similiInit() each time it is reused.
public interface IPoolable
{
    void init();
    void similiInit();
}
