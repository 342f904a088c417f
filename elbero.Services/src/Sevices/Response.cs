/*
 * Pairs a value, an outcome code and a description, all fixed at construction; conversions keep
 * the code and description and drop the value.
 */
namespace elbero.Services.Sevices
{
    public class Response<T, E>
    {

        public T Value { get; private set; }
        public E Out { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// Protected, so instances come only from the factories or from subclasses.
        /// </summary>
        protected Response(T val, E response, string description = "")
        {
            Value = val;
            Out = response;
            Description = description;
        }

        public static Response<T, E> CreateErr(E response, string description)
        {
            return new Response<T, E>(default(T), response, description);
        }

        /// <summary>
        /// Success is recorded as default(E), which for EnumWebservice is Ok (0).
        /// </summary>
        public static Response<T, E> CreateOk(T val, string description = "")
        {
            return new Response<T, E>(val, default(E), description);
        }

        /// <summary>
        /// Keeps the code and description, and the new value is default(C).
        /// </summary>
        public Response<C, E> ConvertErr<C>()
        {
            return Response<C, E>.CreateErr(Out, Description);
        }

    }
}
