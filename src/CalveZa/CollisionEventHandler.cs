/*
 * Handler signature for events carrying a colliding device's address.
 */
namespace CalveZa
{
    public delegate void CollisionEventHandler(object sender, CollisionEventArgs e);
}
