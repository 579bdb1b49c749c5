// Namespaces that the game's files import; nothing in this part of the client puts a type in them.
namespace Logic { }
namespace MuGame { }
namespace data { }
namespace LuaInterface { }
namespace DataInterface { }
namespace Egret2DEngine.projectInterface { }
