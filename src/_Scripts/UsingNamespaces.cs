// 以下の名前空間は using 宣言でだけ名前が出てきて、中の型はどこでも使われていない。
// その using 宣言がそのままコンパイルできるよう、空の名前空間として宣言だけしておく。
namespace UniFramework.Utility { }
namespace UniFramework.Event { }
namespace UniFramework.Extension { }
namespace Tilemaps { }
namespace TileExtensions { }
