using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra
{	
}
