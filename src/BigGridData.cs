// A big grid spanning several cells; each covered cell's GridData points to it.
public class BigGridData
{
}
