/*
 * Currency codes stored as bytes, in ranges starting at 10, 20, 50, 70 and 80.
 */
namespace FendaTo.Common
{
	public enum AnalyticsCurrency : byte
	{
		USD = 10,
		CAD = 11,
		MXN = 12,
		BRL = 13,

		EUR = 20,
		GBP = 21,
		AUD = 22,
		CHF = 23,
		NZD = 24,
		SEK = 25,
		RUB = 26,
		NOK = 27,

		JPY = 50,
		CNY = 51,
		HKD = 52,
		KRW = 53,
		SGD = 54,
		INR = 55,

		TRY = 70,

		ZAR = 80
	}
}
