/*
 * Record of one car's setup and lap data, all as strings. The tests store it as JSON in
 * EntrenoCoche files, with Vueltas and VueltaRapida holding label text such as "Num Vueltas: 1"
 * and "Vuelta Rápida Tiempo: 7.250".
 */
namespace CydaVio
{
	public class MyCoche
	{
		public string Carroceria { get; set; }
		public string Chasis { get; set; }
		public string Coche { get; set; }
		public string Corona { get; set; }
		public string DatosVueltas { get; set; }
		public string Ejes { get; set; }
		public string LlantasD { get; set; }
		public string LlantasT { get; set; }
		public string Otros { get; set; }
		public string Peso { get; set; }
		public string Neumaticos { get; set; }
		public string Carril { get; set; }
		public string Pinon { get; set; }
		public string Suspensiones { get; set; }
		public string Vueltas { get; set; }
		public string VueltaRapida { get; set; }
		public string Fecha { get; set; }
	}
}
