const path = require('path');
const edge = require('edge-js');

module.exports = edge.func({
    source: path.join(__dirname, 'index.cs'),
    typeName: 'AlsaRo.Print',
    methodName: 'Process',
    references: ['System.Drawing.dll', 'Microsoft.CSharp.dll']
});
