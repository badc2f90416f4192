// Stands in for the Xamarin.Forms.Maps package: a map view that holds its pins and visible region.
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
	public enum MapType { Street, Satellite, Hybrid }

	public enum PinType { Generic, Place, SavedPin, SearchResult }

	public struct Position
	{
		public Position(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }
		public double Longitude { get; }

		public static bool operator ==(Position left, Position right) => left.Equals(right);
		public static bool operator !=(Position left, Position right) => !left.Equals(right);
		public override bool Equals(object obj) => obj is Position other && Latitude == other.Latitude && Longitude == other.Longitude;
		public override int GetHashCode() => (Latitude, Longitude).GetHashCode();
	}

	public class MapSpan
	{
		public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
		{
			Center = center;
			LatitudeDegrees = latitudeDegrees;
			LongitudeDegrees = longitudeDegrees;
		}

		public Position Center { get; }
		public double LatitudeDegrees { get; }
		public double LongitudeDegrees { get; }
	}

	public class Pin
	{
		public PinType Type { get; set; }
		public Position Position { get; set; }
		public string Label { get; set; }
		public string Address { get; set; }
	}

	public class Map : View
	{
		MapSpan visibleRegion;

		public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
		public MapType MapType { get; set; }
		public bool IsShowingUser { get; set; }
		public bool HasZoomEnabled { get; set; } = true;
		public bool HasScrollEnabled { get; set; } = true;

		public MapSpan VisibleRegion
		{
			get { return visibleRegion; }
			private set
			{
				visibleRegion = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Here VisibleRegion is set at once and null is accepted. In Xamarin.Forms.Maps,
		/// MoveToRegion throws on null, and the region changes only when the platform renderer
		/// reports it.
		/// </summary>
		public void MoveToRegion(MapSpan mapSpan) => VisibleRegion = mapSpan;
	}
}
