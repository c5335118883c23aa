// The geo map files import this namespace; nothing of it is used yet.
namespace Garvanex.Infrastructure.Ui
{
}
