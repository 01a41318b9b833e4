/*
 * Two factory levels. The base one creates a product with no input. The derived one also creates
 * from a configuration and supplies a default configuration, so callers can get the default,
 * adjust it, then pass it to Create.
 */
namespace CarControl.Framework
{
    public interface IFactory<out TProduct> where TProduct: class
    {
        TProduct Create();
    }

    public interface IFactory<out TProduct, TConfiguration> : IFactory<TProduct> where TProduct : class where TConfiguration: class
    {
        TProduct Create(TConfiguration configuration);

        TConfiguration CreateDefaultConfiguration();
    }
}
