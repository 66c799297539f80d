using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ClientExtensions.Helpers
{
  public static class PopertyPathHelper
  {
    
    //пример - PopertyPathHelper.GetFullPropertyName(() => base_folder.SelectedItem.Parameters);
    public static string GetFullPropertyName<T>(Expression<Func<T>> expression)
    {
      if (expression.Body is MemberExpression membExpr)
      {
        List<string> path = new List<string>();

        // The walk stops at the first node that is not a member access, such as a method call or
        // constant, so the path ends there.
        for (MemberExpression expr = membExpr; expr != null; expr = expr.Expression as MemberExpression)
        {
          path.Add(expr.Member.Name);
        }

        path.Reverse();
        return string.Join(".", path);
      }

      // Bodies that are not member chains, e.g. method calls, throw.
      throw new ArgumentException("Expression is not a property chain.");
    }
    
    //Пример использования для PropertyPath
    //PropertyPathHelper.GetFullPropertyPath<UserFolderEntryViewModel>(m => m.Parameters);
    public static string GetFullPropertyPath<T>(Expression<Func<T, object>> expression)
    {
      Expression body = expression.Body;

      // Проверяем, является ли выражение боксингом и распаковываем его
      if (body is UnaryExpression unaryExpression && 
          unaryExpression.NodeType == ExpressionType.Convert)
      {
        body = unaryExpression.Operand;
      }

      if (body is MemberExpression membExpr)
      {
        List<string> path = new List<string>();

        // Проходим по цепочке Expression до корневого объекта
        for (MemberExpression expr = membExpr; expr != null; expr = expr.Expression as MemberExpression)
        {
          path.Add(expr.Member.Name);
        }

        path.Reverse();
        return string.Join(".", path);
      }

      throw new ArgumentException("Некорректное выражение: должно быть цепочкой свойств.");
    }
    
    //пример использования для определения binding path для коллекций типизированных данных
    //var string_path_for_property = PropertyPathHelper.GetFullPropertyPath2<UserFolder>(p => p.Parameters.Metadata);
    // возвращает UserFolder.Parameters.Metadata
    public static string GetFullPropertyPath2<T>(Expression<Func<T, object>> expression)
    {
      List<string> path = new List<string>();
      string typeName = typeof(T).Name;
      // The type name goes first, and the chain is collected from the innermost member outward.
      path.Add(typeName);

      Expression body = expression.Body;

      // Проверяем, является ли выражение боксингом и распаковываем его
      if (body is UnaryExpression unaryExpression && 
          unaryExpression.NodeType == ExpressionType.Convert)
      {
        body = unaryExpression.Operand;
      }

      if (body is MemberExpression membExpr)
      {
        // Проходим по цепочке Expression до корневого объекта
        for (MemberExpression expr = membExpr; expr != null; expr = expr.Expression as MemberExpression)
        {
          path.Add(expr.Member.Name);
        }

        // Only the items after index 0 are reversed, so the type name stays first: ["UserFolder",
        // "Metadata", "Parameters"] becomes "UserFolder.Parameters.Metadata".
        path.Reverse(1, path.Count - 1);
        return string.Join(".", path);
      }

      throw new ArgumentException("Некорректное выражение: должно быть цепочкой свойств.");
    }
  }
}
