/*
 * Result wrapper for service calls whose outcome and description come from the wrapped
 * BaseResponse when there is one, and from the stored values otherwise.
 */
using elbero.Services.Responses;

namespace elbero.Services.Sevices
{
	public class AppWebServiceResponse<T> : Response<T, EnumWebservice> where T : BaseResponse
	{
		private AppWebServiceResponse(T val, EnumWebservice response, string description = "") : base(val, response, description)
		{
		}

		internal static AppWebServiceResponse<T> CreateErr(EnumWebservice response, string description)
		{
			return new AppWebServiceResponse<T>(default(T), response, description);
		}

		internal static AppWebServiceResponse<T> CreateOk(T val, string description = "")
		{
			return new AppWebServiceResponse<T>(val, EnumWebservice.Ok, description);
		}

		/// <summary>
		/// Uses the hiding Out and Description, so an Err derived from the value is what the new
		/// wrapper stores.
		/// </summary>
		internal AppWebServiceResponse<C> ConvertErr<C>() where C : BaseResponse
		{
			return AppWebServiceResponse<C>.CreateErr(Out, Description);
		}

		/// <summary>
		/// With no Value the stored code is returned; otherwise resolucion alone decides, "000000"
		/// giving Ok and anything else Err, even if ConnectionErr was stored. Code holding a
		/// Response&lt;T, EnumWebservice&gt; reference sees the stored code instead, because new
		/// hides the member rather than overriding it.
		/// </summary>
		public new EnumWebservice Out
		{
			get
			{
				if (Value?.IsOk == null)
					return base.Out;
				else if (!Value.IsOk)
					return EnumWebservice.Err;
				else
					return EnumWebservice.Ok;
			}
		}

		/// <summary>
		/// An HttpResponse starts desc_res at "", so its Description is "" rather than the stored
		/// text.
		/// </summary>
		public new string Description => Value?.desc_res ?? base.Description;		

		/// <summary>
		/// A failed outcome carries over as an error; otherwise the value is cast to B (null when
		/// it is not a B) or passed through converting.
		/// </summary>
		public AppWebServiceResponse<B> ConvertTo<B>(System.Func<T, B> converting = null) where B : BaseResponse
		{
			if (Out != EnumWebservice.Ok)
				return AppWebServiceResponse<B>.CreateErr(Out, Description);

			B newValue = default(B);

			if (converting == null)
			{
				newValue = Value as B;
			}
			else
			{
				newValue = converting(Value);
			}			
				
			return new AppWebServiceResponse<B>(newValue, Out, Description);

		}

	}
}
