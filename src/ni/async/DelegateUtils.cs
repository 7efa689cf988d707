/*
 * An empty class whose only member is a public parameterless constructor.
 */
namespace ni.@async
{

public class DelegateUtils
{
    public DelegateUtils()
    {
    }
}
}
