<html>
<head>
<meta name="WelcomePageVersion" content="3">
<title>Welcome to Office Connector</title>
</head>
<body>
<h1>Welcome to Office Connector</h1>
<p>What's new in this version: report templates on the Starter tab, and new tutorials.</p>
<p>Pick a report on one of the tabs and double-click it to open it in Excel.</p>
</body>
</html>
