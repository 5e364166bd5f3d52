using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ShoperSklep
{
	/// <summary>
	///  Klasa przechowuje informacje o magazynie.
	/// </summary>
	public class Stock
	{
		#region Metody
		/// <summary>
		///  Metoda konwertuje obiekt na tablicę obiektów, która jest przesyłana do REST API.
		/// </summary>
		/// <param name="s">
		///  Obiekt <see cref="Stock"/>, którego własności mają bć przekonwertowane do tablicy wartości.
		/// </param>
		/// <returns>
		///  Tablica <see cref="Array"/> obiektów zawierająca wartości kolejnych właściwości z obiektu <see cref="Stock"/>.
		/// </returns>
		public static implicit operator object[](Stock s)
		{
			// Order is the wire contract: the shop expects these ten values in exactly this
			// position, so reordering fields or inserting one here shifts every later value.
			// gfx_id is boxed as a nullable int, so an absent image id goes out as null rather
			// than 0.
			return new object[] { s.price, s.stock, s.stock_relative, s.warn_level, s.sold, s.sold_relative, s.weight, s.availability_id, s.delivery_id, s.gfx_id };
		}
		#endregion Metody

		#region Konstruktory
		/// <summary>
		///  Konstruktor przekonwertowuje cześć danych pobranych z JSON do wartości własności obiektu.
		/// </summary>
		/// <param name="słownik">
		///  Słownik zawierający dane o magazynie pobrane z Shoper REST API <see cref="Dictionary&lt;TKey,TValue&gt;"/>.
		/// </param>
		public Stock(Dictionary<string, object> słownik)
		{
			// Keys that are missing or null leave the field at its default: 0 for numbers, null
			// for gfx_id.
			CultureInfo ci = CultureInfo.CurrentCulture;

			// The API sends numbers with a dot; replacing it with the current culture's currency
			// separator lets parsing succeed on machines using a comma, e.g. "12.50" becomes
			// "12,50" under pl-PL. A thousands separator in the text would still break parsing,
			// and a malformed value throws FormatException.
			if (słownik.ContainsKey("price") && słownik["price"] != null) price = double.Parse(słownik["price"].ToString().Replace(".", ci.NumberFormat.CurrencyDecimalSeparator), ci);

			// Quantities are parsed as double and narrowed to float, so large or very precise
			// values lose digits.
			if (słownik.ContainsKey("stock") && słownik["stock"] != null) stock = (float)double.Parse(słownik["stock"].ToString().Replace(".", ci.NumberFormat.CurrencyDecimalSeparator), ci);

			if (słownik.ContainsKey("stock_relative") && słownik["stock_relative"] != null) stock_relative = (float)double.Parse(słownik["stock_relative"].ToString().Replace(".", ci.NumberFormat.CurrencyDecimalSeparator), ci);

			if (słownik.ContainsKey("warn_level") && słownik["warn_level"] != null) warn_level = (float)double.Parse(słownik["warn_level"].ToString().Replace(".", ci.NumberFormat.CurrencyDecimalSeparator), ci);

			if (słownik.ContainsKey("sold") && słownik["sold"] != null) sold = (float)double.Parse(słownik["sold"].ToString().Replace(".", ci.NumberFormat.CurrencyDecimalSeparator), ci);

			if (słownik.ContainsKey("sold_relative") && słownik["sold_relative"] != null) sold_relative = (float)double.Parse(słownik["sold_relative"].ToString().Replace(".", ci.NumberFormat.CurrencyDecimalSeparator), ci);

			if (słownik.ContainsKey("weight") && słownik["weight"] != null) weight = (float)double.Parse(słownik["weight"].ToString().Replace(".", ci.NumberFormat.CurrencyDecimalSeparator), ci);

			// Convert.ToInt32 throws on text that is not an integer, and on a fractional string
			// like "1.5".
			if (słownik.ContainsKey("availability_id") && słownik["availability_id"] != null) availability_id = Convert.ToInt32(słownik["availability_id"]);

			if (słownik.ContainsKey("delivery_id") && słownik["delivery_id"] != null) delivery_id = Convert.ToInt32(słownik["delivery_id"]);

			if (słownik.ContainsKey("gfx_id") && słownik["gfx_id"] != null) gfx_id = Convert.ToInt32(słownik["gfx_id"]);
		}
		#endregion Konstruktory

		#region Pola
		/// <summary>
		///  Column: price.
		/// </summary>
		public double price;
		/// <summary>
		///  Column: stock.
		/// </summary>
		public float stock;
		/// <summary>
		///  Column: stock_relative.
		/// </summary>
		public float stock_relative;
		/// <summary>
		///  Column: warn_level.
		/// </summary>
		public float warn_level;
		/// <summary>
		///  Column: sold.
		/// </summary>
		public float sold;
		/// <summary>
		///  Column: sold_relative.
		/// </summary>
		public float sold_relative;
		/// <summary>
		///  Column: weight.
		/// </summary>
		public float weight;
		/// <summary>
		///  Column: availability_id.
		/// </summary>
		public int availability_id;
		/// <summary>
		///  Column: delivery_id.
		/// </summary>
		public int delivery_id;
		/// <summary>
		///  Column: gfx_id.
		/// </summary>
		public Nullable<int> gfx_id;
		#endregion Pola
	}
}
