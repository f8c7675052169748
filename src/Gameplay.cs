// Espacio de nombres Gameplay: las pantallas de red y SceneNavigationButton lo importan; sus tipos
// viven en el espacio global, así que aquí solo se declara.
namespace Gameplay
{
}
