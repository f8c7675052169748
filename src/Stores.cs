// Espacio de nombres Stores: Game lo importa en las compilaciones de Android e iOS con compras;
// no usa ningún tipo suyo, así que aquí solo se declara.
namespace Stores
{
}
